/*
 * The current student's stored items, newest first as the service orders them. Every change goes
 * to the service and then reloads the list; the modal edits a copy.
 */
using Microsoft.AspNetCore.Components;
using StudyApp.Application.Interfaces;
using StudyApp.Domain.Entities;

namespace StudyApp.SharedUI.Pages;

[Route("/storage")]
public partial class DataStoragePage
{
    [Inject] private IDataStorageService StorageService { get; set; } = null!;
    [Inject] private ICurrentUserService CurrentUserService { get; set; } = null!;

    private List<DataStorageItem> _items = new();
    private DataStorageItem _editItem = new();
    private bool _showModal;

    protected override async Task OnInitializedAsync()
    {
        await LoadItemsAsync();
    }

    private async Task LoadItemsAsync()
    {
        var user = CurrentUserService.CurrentUser;
        if (user != null)
        {
            _items = await StorageService.GetItemsAsync(user.Id);
        }
    }

    private void OpenAddModal()
    {
        _editItem = new DataStorageItem { UserId = CurrentUserService.CurrentUser?.Id ?? 0 };
        _showModal = true;
    }

    private void EditItem(DataStorageItem item)
    {
        _editItem = new DataStorageItem { Id = item.Id, UserId = item.UserId, Title = item.Title, Content = item.Content, CreatedAt = item.CreatedAt };
        _showModal = true;
    }

    private void CloseModal()
    {
        _showModal = false;
    }

    /// <summary>A blank title is ignored and the modal stays open.</summary>
    private async Task SaveItem()
    {
        if (string.IsNullOrWhiteSpace(_editItem.Title)) return;

        await StorageService.AddOrUpdateAsync(_editItem);
        await LoadItemsAsync();
        CloseModal();
    }

    private async Task DeleteItem(int id)
    {
        await StorageService.DeleteAsync(id);
        await LoadItemsAsync();
    }
}
