/*
 * Entity Framework Core services for users, income and expense records, categories, notes and
 * stored items, each built on one StudyAppDbContext passed to its constructor. Every write method
 * ends with its own SaveChangesAsync, so each call commits on its own. Records belong to a user
 * through UserId, and the add-or-update methods treat Id 0 as a new row. Deleting a user removes
 * that user's rows from every dependent table before the user row. Reading categories seeds a
 * default set when none are found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using StudyApp.Domain.Entities;
using StudyApp.Application.Interfaces;
using StudyApp.Infrastructure.Data;

namespace StudyApp.Infrastructure.Services;

/// <summary>
/// Empties every table and leaves one demo user who owns one welcome note.
/// </summary>
public class DemoResetService : IDemoResetService
{
    private readonly StudyAppDbContext _db;
    public DemoResetService(StudyAppDbContext db) { _db = db; }

    /// <summary>
    /// Each RemoveRange enumerates its whole DbSet and marks every loaded row Deleted; nothing
    /// reaches the database until the save below, which then runs the deletions and the user insert
    /// together. Dependent tables are listed before Users.
    /// </summary>
    public async Task ResetDemoDataAsync()
    {
        _db.IncomeExpenses.RemoveRange(_db.IncomeExpenses);
        _db.ExpenseCategories.RemoveRange(_db.ExpenseCategories);
        _db.Notes.RemoveRange(_db.Notes);
        _db.DataStorageItems.RemoveRange(_db.DataStorageItems);
        _db.DiaryEntries.RemoveRange(_db.DiaryEntries);
        _db.Projects.RemoveRange(_db.Projects);
        _db.Stories.RemoveRange(_db.Stories);
        _db.YouTubeVideos.RemoveRange(_db.YouTubeVideos);
        _db.Users.RemoveRange(_db.Users);
        
        var demoUser = new User { Name = "Demo Student", AvatarEmoji = "🎒", ColorHex = "#F59E0B", CreatedAt = DateTime.UtcNow, IsActive = true };
        await _db.Users.AddAsync(demoUser);
        // Saving here gives demoUser.Id its stored key before the note copies it into UserId;
        // without this save the note would be linked to Id 0.
        await _db.SaveChangesAsync();

        await _db.Notes.AddAsync(new Note
        {
            UserId = demoUser.Id,
            Title = "Welcome to Demo Mode! 🧪",
            Content = "You are currently running StudyApp in Demo Mode.\n\nAll features are accessible, but any data created during this demo session is temporary and will be discarded when you close or exit the app.",
            Category = "Demo",
            ColorHex = "#FEF08A",
            IsFavorite = true,
            CreatedAt = DateTime.UtcNow
        });
        await _db.SaveChangesAsync();
    }
}

public class UserService : IUserService
{
    private readonly StudyAppDbContext _db;
    public UserService(StudyAppDbContext db) { _db = db; }

    public async Task<List<User>> GetUsersAsync()
    {
        // Inactive users are hidden. The oldest Id comes first.
        return await _db.Users.Where(u => u.IsActive).OrderBy(u => u.Id).ToListAsync();
    }

    /// <summary>
    /// A null name throws on Trim. A blank or whitespace-only emoji or colour falls back to the
    /// built-in default.
    /// </summary>
    public async Task<User> CreateUserAsync(string name, string avatarEmoji, string colorHex)
    {
        var user = new User
        {
            Name = name.Trim(),
            AvatarEmoji = string.IsNullOrWhiteSpace(avatarEmoji) ? "🎓" : avatarEmoji,
            ColorHex = string.IsNullOrWhiteSpace(colorHex) ? "#4F46E5" : colorHex,
            CreatedAt = DateTime.UtcNow,
            IsActive = true
        };
        await _db.Users.AddAsync(user);
        await _db.SaveChangesAsync();
        return user;
    }

    /// <summary>
    /// An unknown userId does nothing.
    /// </summary>
    public async Task DeleteUserAsync(int userId)
    {
        var user = await _db.Users.FindAsync(userId);
        if (user != null)
        {
            // Cascade delete all user's records manually
            var incExp = _db.IncomeExpenses.Where(x => x.UserId == userId);
            // Each Where stays a query until RemoveRange enumerates it, which loads the matching
            // rows and marks them Deleted; the one save at the end commits every table and the
            // user together. Shared categories with UserId 0 are not matched, so they survive.
            _db.IncomeExpenses.RemoveRange(incExp);

            var cats = _db.ExpenseCategories.Where(x => x.UserId == userId);
            _db.ExpenseCategories.RemoveRange(cats);

            var notes = _db.Notes.Where(x => x.UserId == userId);
            _db.Notes.RemoveRange(notes);

            var storage = _db.DataStorageItems.Where(x => x.UserId == userId);
            _db.DataStorageItems.RemoveRange(storage);

            var diaries = _db.DiaryEntries.Where(x => x.UserId == userId);
            _db.DiaryEntries.RemoveRange(diaries);

            var projects = _db.Projects.Where(x => x.UserId == userId);
            _db.Projects.RemoveRange(projects);

            var stories = _db.Stories.Where(x => x.UserId == userId);
            _db.Stories.RemoveRange(stories);

            var videos = _db.YouTubeVideos.Where(x => x.UserId == userId);
            _db.YouTubeVideos.RemoveRange(videos);

            _db.Users.Remove(user);
            await _db.SaveChangesAsync();
        }
    }
}

public class IncomeExpenseService : IIncomeExpenseService
{
    private readonly StudyAppDbContext _db;
    public IncomeExpenseService(StudyAppDbContext db) { _db = db; }

    public async Task<List<IncomeExpense>> GetItemsAsync(int userId)
    {
        // Newest Date first.
        return await _db.IncomeExpenses.Where(x => x.UserId == userId).OrderByDescending(x => x.Date).ToListAsync();
    }

    public async Task<IncomeExpense> AddOrUpdateAsync(IncomeExpense item)
    {
        // Id 0 inserts. Any other Id goes through Update, which marks every property modified, so
        // the caller must send complete values. The same instance is returned, with its Id set
        // after an insert.
        if (item.Id == 0) await _db.IncomeExpenses.AddAsync(item);
        else _db.IncomeExpenses.Update(item);
        await _db.SaveChangesAsync();
        return item;
    }

    public async Task DeleteAsync(int id)
    {
        var item = await _db.IncomeExpenses.FindAsync(id);
        if (item != null)
        {
            _db.IncomeExpenses.Remove(item);
            await _db.SaveChangesAsync();
        }
    }

    /// <summary>
    /// Returns the user's own categories plus shared ones stored with UserId 0, sorted by name. The
    /// optional type narrows the result.
    /// </summary>
    public async Task<List<ExpenseCategory>> GetCategoriesAsync(int userId, string? type = null)
    {
        var global = await _db.ExpenseCategories
            .Where(c => c.UserId == userId || c.UserId == 0)
            .OrderBy(c => c.Name)
            .ToListAsync();
            
        // Seeding runs only when neither own nor shared categories exist. The defaults are owned
        // by this user, so other users with nothing get their own copies. On that first call the
        // list comes back in the order declared below, not sorted by name.
        if (!global.Any())
        {
            // Seed default categories
            var defaults = new List<ExpenseCategory>
            {
                new() { UserId = userId, Name = "Allowance", Type = "Income", Emoji = "💵" },
                new() { UserId = userId, Name = "Gifts", Type = "All", Emoji = "🎁" },
                new() { UserId = userId, Name = "Reward", Type = "Income", Emoji = "🏆" },
                new() { UserId = userId, Name = "Chores", Type = "Income", Emoji = "💼" },
                new() { UserId = userId, Name = "School", Type = "Expense", Emoji = "🎒" },
                new() { UserId = userId, Name = "Books", Type = "Expense", Emoji = "📚" },
                new() { UserId = userId, Name = "Snacks", Type = "Expense", Emoji = "🍔" },
                new() { UserId = userId, Name = "Tech", Type = "Expense", Emoji = "🎮" },
                new() { UserId = userId, Name = "Transport", Type = "Expense", Emoji = "🚌" },
                new() { UserId = userId, Name = "General", Type = "All", Emoji = "🏷\uFE0F" }
            };
            await _db.ExpenseCategories.AddRangeAsync(defaults);
            await _db.SaveChangesAsync();
            global = defaults;
        }

        if (!string.IsNullOrWhiteSpace(type))
        {
            // A match on type or on "All" is kept, ignoring case. For example, "income" returns
            // Allowance, Gifts, Reward, Chores and General. A null or blank type returns
            // everything.
            return global.Where(c => c.Type.Equals(type, StringComparison.OrdinalIgnoreCase) || c.Type.Equals("All", StringComparison.OrdinalIgnoreCase)).ToList();
        }
        return global;
    }

    public async Task<ExpenseCategory> AddCategoryAsync(int userId, string name, string type = "All", string emoji = "🏷\uFE0F")
    {
        var cleanName = name.Trim();
        // The name is compared trimmed and ignoring case against own and shared categories. On a
        // match the existing row is returned unchanged, even if its type or emoji differ from the
        // ones passed in.
        var existing = await _db.ExpenseCategories.FirstOrDefaultAsync(c => (c.UserId == userId || c.UserId == 0) && c.Name.ToLower() == cleanName.ToLower());
        if (existing != null) return existing;
        
        // A blank emoji falls back to the tag default; otherwise it is trimmed.
        var cat = new ExpenseCategory { UserId = userId, Name = cleanName, Type = type, Emoji = string.IsNullOrWhiteSpace(emoji) ? "🏷\uFE0F" : emoji.Trim(), CreatedAt = DateTime.UtcNow };
        await _db.ExpenseCategories.AddAsync(cat);
        await _db.SaveChangesAsync();
        return cat;
    }

    /// <summary>
    /// Removes the category with this key whatever its UserId, including a shared one.
    /// </summary>
    public async Task DeleteCategoryAsync(int id)
    {
        var item = await _db.ExpenseCategories.FindAsync(id);
        if (item != null)
        {
            _db.ExpenseCategories.Remove(item);
            await _db.SaveChangesAsync();
        }
    }
}

public class NoteService : INoteService
{
    private readonly StudyAppDbContext _db;
    public NoteService(StudyAppDbContext db) { _db = db; }

    public async Task<List<Note>> GetNotesAsync(int userId)
    {
        // Favourites first, then newest within each group.
        return await _db.Notes.Where(n => n.UserId == userId).OrderByDescending(n => n.IsFavorite).ThenByDescending(n => n.CreatedAt).ToListAsync();
    }

    public async Task<Note> AddOrUpdateAsync(Note note)
    {
        // CreatedAt is stamped only on insert; an update keeps whatever CreatedAt the caller
        // sends.
        if (note.Id == 0) { note.CreatedAt = DateTime.UtcNow; await _db.Notes.AddAsync(note); }
        else _db.Notes.Update(note);
        await _db.SaveChangesAsync();
        return note;
    }

    public async Task DeleteAsync(int id)
    {
        var item = await _db.Notes.FindAsync(id);
        if (item != null)
        {
            _db.Notes.Remove(item);
            await _db.SaveChangesAsync();
        }
    }

    /// <summary>
    /// The note is read with tracking, so change tracking picks up the flipped flag without a
    /// call to Update. An unknown id does nothing.
    /// </summary>
    public async Task ToggleFavoriteAsync(int id)
    {
        var note = await _db.Notes.AsTracking().FirstOrDefaultAsync(n => n.Id == id);
        if (note != null)
        {
            note.IsFavorite = !note.IsFavorite;
            await _db.SaveChangesAsync();
        }
    }
}

public class DataStorageService : IDataStorageService
{
    private readonly StudyAppDbContext _db;
    public DataStorageService(StudyAppDbContext db) { _db = db; }

    public async Task<List<DataStorageItem>> GetItemsAsync(int userId)
    {
        return await _db.DataStorageItems.Where(x => x.UserId == userId).OrderByDescending(x => x.CreatedAt).ToListAsync();
    }

    public async Task<DataStorageItem> AddOrUpdateAsync(DataStorageItem item)
    {
        // Follows the same rules as notes: Id 0 inserts with a fresh CreatedAt, and any other Id
        // overwrites every property.
        if (item.Id == 0) { item.CreatedAt = DateTime.UtcNow; await _db.DataStorageItems.AddAsync(item); }
        else _db.DataStorageItems.Update(item);
        await _db.SaveChangesAsync();
        return item;
    }

    public async Task DeleteAsync(int id)
    {
        var item = await _db.DataStorageItems.FindAsync(id);
        if (item != null)
        {
            _db.DataStorageItems.Remove(item);
            await _db.SaveChangesAsync();
        }
    }
}
