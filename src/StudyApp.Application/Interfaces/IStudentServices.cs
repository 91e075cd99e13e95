/*
 * The services behind the student's screens. Add-or-update methods insert a record whose Id is 0
 * and overwrite the stored one otherwise.
 */
using StudyApp.Domain.Entities;

namespace StudyApp.Application.Interfaces;

/// <summary>The student picked for this window; OnUserChanged is raised on every change.</summary>
public interface ICurrentUserService
{
    /// <summary>
    /// Null until SetCurrentUser is given a student; the pages read it on load and skip loading
    /// when it is null.
    /// </summary>
    User? CurrentUser { get; }
    /// <summary>
    /// Passing null clears the student. The shown implementation raises OnUserChanged even when the
    /// same student is set again.
    /// </summary>
    void SetCurrentUser(User? user);
    event Action? OnUserChanged;
}

public interface IDemoResetService
{
    Task ResetDemoDataAsync();
}

public interface IUserService
{
    Task<List<User>> GetUsersAsync();
    Task<User> CreateUserAsync(string name, string avatarEmoji, string colorHex);
    Task DeleteUserAsync(int userId);
}

public interface IIncomeExpenseService
{
    Task<List<IncomeExpense>> GetItemsAsync(int userId);
    /// <summary>
    /// The pages ignore the returned record and reload the whole list after saving.
    /// </summary>
    Task<IncomeExpense> AddOrUpdateAsync(IncomeExpense item);
    Task DeleteAsync(int id);
    Task<List<ExpenseCategory>> GetCategoriesAsync(int userId, string? type = null);
    Task<ExpenseCategory> AddCategoryAsync(int userId, string name, string type, string emoji);
    Task DeleteCategoryAsync(int id);
}

public interface INoteService
{
    Task<List<Note>> GetNotesAsync(int userId);
    Task<Note> AddOrUpdateAsync(Note note);
    Task DeleteAsync(int id);
    /// <summary>
    /// It takes only the id and returns nothing, so NotesPage reloads its list afterwards to see
    /// the new state.
    /// </summary>
    Task ToggleFavoriteAsync(int id);
}

public interface IDataStorageService
{
    Task<List<DataStorageItem>> GetItemsAsync(int userId);
    Task<DataStorageItem> AddOrUpdateAsync(DataStorageItem item);
    Task DeleteAsync(int id);
}

public interface IDiaryService
{
    Task<List<DiaryEntry>> GetEntriesAsync(int userId);
    Task<DiaryEntry> AddOrUpdateAsync(DiaryEntry entry);
    Task DeleteAsync(int id);
}

public interface IProjectService
{
    Task<List<ProjectItem>> GetProjectsAsync(int userId);
    Task<ProjectItem> AddOrUpdateAsync(ProjectItem project);
    Task DeleteAsync(int id);
}

public interface IStoryService
{
    Task<List<Story>> GetStoriesAsync(int userId);
    Task<Story> AddOrUpdateAsync(Story story);
    Task DeleteAsync(int id);
}

public interface IYouTubeVideoService
{
    Task<List<YouTubeVideo>> GetVideosAsync(int userId);
    /// <summary>
    /// The YouTube page builds thumbnail and player addresses from the stored YouTubeId, not from
    /// VideoUrl, so whatever this method saves in that field is what the page shows.
    /// </summary>
    Task<YouTubeVideo> AddOrUpdateAsync(YouTubeVideo video);
    Task DeleteAsync(int id);
}
