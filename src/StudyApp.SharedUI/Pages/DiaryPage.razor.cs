/*
 * The current student's diary, newest date first as the service orders it. Every change goes to
 * the service and then reloads the list; the modal edits a copy.
 */
using Microsoft.AspNetCore.Components;
using StudyApp.Application.Interfaces;
using StudyApp.Domain.Entities;

namespace StudyApp.SharedUI.Pages;

[Route("/diary")]
public partial class DiaryPage
{
    [Inject] private IDiaryService DiaryService { get; set; } = null!;
    [Inject] private ICurrentUserService CurrentUserService { get; set; } = null!;

    private List<DiaryEntry> _entries = new();
    private DiaryEntry _editEntry = new();
    private bool _showModal;

    protected override async Task OnInitializedAsync()
    {
        await LoadEntriesAsync();
    }

    private async Task LoadEntriesAsync()
    {
        var user = CurrentUserService.CurrentUser;
        if (user != null)
        {
            _entries = await DiaryService.GetEntriesAsync(user.Id);
        }
    }

    private void OpenAddModal()
    {
        _editEntry = new DiaryEntry { UserId = CurrentUserService.CurrentUser?.Id ?? 0, Date = DateTime.Today };
        _showModal = true;
    }

    private void EditEntry(DiaryEntry entry)
    {
        _editEntry = new DiaryEntry { Id = entry.Id, UserId = entry.UserId, Date = entry.Date, Title = entry.Title, Content = entry.Content };
        _showModal = true;
    }

    private void CloseModal()
    {
        _showModal = false;
    }

    /// <summary>A blank title is ignored and the modal stays open.</summary>
    private async Task SaveEntry()
    {
        if (string.IsNullOrWhiteSpace(_editEntry.Title)) return;

        await DiaryService.AddOrUpdateAsync(_editEntry);
        await LoadEntriesAsync();
        CloseModal();
    }

    private async Task DeleteEntry(int id)
    {
        await DiaryService.DeleteAsync(id);
        await LoadEntriesAsync();
    }
}
