/*
 * The current student in the header. Opening it lists the students, with the same demo filter as
 * the start screen, and picking one makes that student current.
 */
using Microsoft.AspNetCore.Components;
using StudyApp.Application.Interfaces;
using StudyApp.Domain.Entities;
using StudyApp.SharedUI.Services;

namespace StudyApp.SharedUI.Components;

public partial class UserSelector
{
    [Inject] private ActivationService ActivationService { get; set; } = null!;
    [Inject] private ICurrentUserService CurrentUserService { get; set; } = null!;
    [Inject] private IUserService UserService { get; set; } = null!;

    private List<User> _users = new();
    private bool _isOpen;

    private async Task ToggleList()
    {
        _isOpen = !_isOpen;
        if (_isOpen)
        {
            var allUsers = await UserService.GetUsersAsync();
            _users = allUsers.Where(u => ActivationService.IsDemoMode || !u.Name.Equals("Demo Student", StringComparison.OrdinalIgnoreCase)).ToList();
        }
    }

    private void SwitchTo(User student)
    {
        _isOpen = false;
        CurrentUserService.SetCurrentUser(student);
    }
}
