/*
 * The records the app stores. Every record but User and Activation belongs to a student through
 * UserId, and an Id of 0 marks a record that is not saved yet.
 */
namespace StudyApp.Domain.Entities;

/// <summary>
/// A student. CurrentUserService holds one per window.
/// </summary>
public class User
{
    public int Id { get; set; }
    /// <summary>
    /// UserSelector hides a student whose name equals "Demo Student" (any letter case) unless demo
    /// mode is on.
    /// </summary>
    public string Name { get; set; } = string.Empty;
    public string AvatarEmoji { get; set; } = string.Empty;
    public string ColorHex { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
    public bool IsActive { get; set; }
}

/// <summary>
/// The licence record. ActivateAsync overwrites the first row it finds rather than adding another,
/// and IsActivatedAsync reads only the IsActivated flag.
/// </summary>
public class Activation
{
    public int Id { get; set; }
    public string Email { get; set; } = string.Empty;
    public string LicenseKey { get; set; } = string.Empty;
    /// <summary>
    /// Set from DateTime.UtcNow by ActivateAsync, so it holds UTC.
    /// </summary>
    public DateTime ActivatedAt { get; set; }
    /// <summary>
    /// Filled with Environment.MachineName by ActivateAsync.
    /// </summary>
    public string DeviceId { get; set; } = string.Empty;
    public bool IsActivated { get; set; }
}

public class IncomeExpense
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string Title { get; set; } = string.Empty;
    public decimal Amount { get; set; }
    /// <summary>"Income" or "Expense".</summary>
    public string Type { get; set; } = string.Empty;
    /// <summary>
    /// Holds the category name as text rather than an ExpenseCategory Id.
    /// </summary>
    public string Category { get; set; } = string.Empty;
    public DateTime Date { get; set; }
    public string Notes { get; set; } = string.Empty;
}

public class ExpenseCategory
{
    public int Id { get; set; }
    /// <summary>0 marks a category shared by every student.</summary>
    public int UserId { get; set; }
    public string Name { get; set; } = string.Empty;
    /// <summary>"Income", "Expense" or "All".</summary>
    public string Type { get; set; } = string.Empty;
    public string Emoji { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
}

public class Note
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Content { get; set; } = string.Empty;
    public string Category { get; set; } = string.Empty;
    /// <summary>
    /// NotesPage picks this from its ColorOptions array, using the first entry for a new note.
    /// </summary>
    public string ColorHex { get; set; } = string.Empty;
    /// <summary>
    /// Flipped by ToggleFavoriteAsync; NotesPage lists favourites first.
    /// </summary>
    public bool IsFavorite { get; set; }
    /// <summary>
    /// EditNote copies this into the modal's copy, so an update writes the old value back. The page
    /// leaves it unset for a new note.
    /// </summary>
    public DateTime CreatedAt { get; set; }
}

public class DataStorageItem
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Content { get; set; } = string.Empty;
    /// <summary>
    /// Copied into the edit copy by DataStoragePage in the same way, and left unset by the page for
    /// a new item.
    /// </summary>
    public DateTime CreatedAt { get; set; }
}

public class DiaryEntry
{
    public int Id { get; set; }
    public int UserId { get; set; }
    /// <summary>
    /// DiaryPage sets a new entry to DateTime.Today, which is the local date at midnight.
    /// </summary>
    public DateTime Date { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Content { get; set; } = string.Empty;
}

public class ProjectItem
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string Title { get; set; } = string.Empty;
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    /// <summary>"NotStarted", "InProgress", "Completed" or "OnHold".</summary>
    public string Status { get; set; } = string.Empty;
    public string Notes { get; set; } = string.Empty;
    public decimal AmountSpent { get; set; }
}

public class Story
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Summary { get; set; } = string.Empty;
    public string Content { get; set; } = string.Empty;
    public string Category { get; set; } = string.Empty;
    public string CoverEmoji { get; set; } = string.Empty;
    public string AuthorName { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
}

public class YouTubeVideo
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string Title { get; set; } = string.Empty;
    /// <summary>
    /// Kept as typed; the page renders from YouTubeId, not from this field.
    /// </summary>
    public string VideoUrl { get; set; } = string.Empty;
    /// <summary>Taken from VideoUrl by YouTubeHelper when the video is saved.</summary>
    public string YouTubeId { get; set; } = string.Empty;
    /// <summary>
    /// The YouTube page filters with an exact, case-sensitive match against Astronomy, Coding,
    /// Physics and Math. New videos default to Educational, which has no filter button, so such
    /// videos appear only under All Videos.
    /// </summary>
    public string Category { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public DateTime AddedAt { get; set; }
}
