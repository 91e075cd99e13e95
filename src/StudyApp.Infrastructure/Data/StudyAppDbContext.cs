using Microsoft.EntityFrameworkCore;
using StudyApp.Domain.Entities;

namespace StudyApp.Infrastructure.Data;

/// <summary>
/// One context serves a whole window, so it keeps no entity between calls: queries don't track
/// by default, and the tracker is cleared after every save. A page can then save a copy of a
/// record it loaded earlier, as often as it likes.
/// </summary>
public class StudyAppDbContext : DbContext
{
    public StudyAppDbContext(DbContextOptions<StudyAppDbContext> options) : base(options)
    {
        ChangeTracker.QueryTrackingBehavior = QueryTrackingBehavior.NoTracking;
    }

    public DbSet<User> Users => Set<User>();
    public DbSet<Activation> Activations => Set<Activation>();
    public DbSet<IncomeExpense> IncomeExpenses => Set<IncomeExpense>();
    public DbSet<ExpenseCategory> ExpenseCategories => Set<ExpenseCategory>();
    public DbSet<Note> Notes => Set<Note>();
    public DbSet<DataStorageItem> DataStorageItems => Set<DataStorageItem>();
    public DbSet<DiaryEntry> DiaryEntries => Set<DiaryEntry>();
    public DbSet<ProjectItem> Projects => Set<ProjectItem>();
    public DbSet<Story> Stories => Set<Story>();
    public DbSet<YouTubeVideo> YouTubeVideos => Set<YouTubeVideo>();

    public override int SaveChanges(bool acceptAllChangesOnSuccess)
    {
        var count = base.SaveChanges(acceptAllChangesOnSuccess);
        ChangeTracker.Clear();
        return count;
    }

    public override async Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
    {
        var count = await base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
        ChangeTracker.Clear();
        return count;
    }
}
