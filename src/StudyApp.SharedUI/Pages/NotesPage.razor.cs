/*
 * The current student's notes, favourites first as the service orders them. Every change goes to
 * the service and then reloads the list; the modal edits a copy, so Cancel leaves the card as it
 * was.
 */
using Microsoft.AspNetCore.Components;
using StudyApp.Application.Interfaces;
using StudyApp.Domain.Entities;

namespace StudyApp.SharedUI.Pages;

[Route("/notes")]
public partial class NotesPage
{
    private static readonly string[] ColorOptions = { "#FEF08A", "#BBF7D0", "#BFDBFE", "#FBCFE8", "#FFFFFF" };

    [Inject] private INoteService NoteService { get; set; } = null!;
    [Inject] private ICurrentUserService CurrentUserService { get; set; } = null!;

    private List<Note> _notes = new();
    private Note _editNote = new();
    private bool _showModal;

    protected override async Task OnInitializedAsync()
    {
        await LoadNotesAsync();
    }

    private async Task LoadNotesAsync()
    {
        var user = CurrentUserService.CurrentUser;
        if (user != null)
        {
            _notes = await NoteService.GetNotesAsync(user.Id);
        }
    }

    private void OpenAddModal()
    {
        _editNote = new Note { UserId = CurrentUserService.CurrentUser?.Id ?? 0, ColorHex = ColorOptions[0] };
        _showModal = true;
    }

    private void EditNote(Note note)
    {
        _editNote = new Note
        {
            Id = note.Id,
            UserId = note.UserId,
            Title = note.Title,
            Content = note.Content,
            Category = note.Category,
            ColorHex = note.ColorHex,
            IsFavorite = note.IsFavorite,
            CreatedAt = note.CreatedAt
        };
        _showModal = true;
    }

    private void CloseModal()
    {
        _showModal = false;
    }

    /// <summary>A blank title is ignored and the modal stays open.</summary>
    private async Task SaveNote()
    {
        if (string.IsNullOrWhiteSpace(_editNote.Title)) return;

        await NoteService.AddOrUpdateAsync(_editNote);
        await LoadNotesAsync();
        CloseModal();
    }

    private async Task ToggleFavorite(int id)
    {
        await NoteService.ToggleFavoriteAsync(id);
        await LoadNotesAsync();
    }

    private async Task DeleteNote(int id)
    {
        await NoteService.DeleteAsync(id);
        await LoadNotesAsync();
    }
}
