using StudyApp.Application.Interfaces;
using StudyApp.Domain.Entities;

namespace StudyApp.Application.Services;

/// <summary>Holds the student picked in this window; null while the picker is shown.</summary>
public class CurrentUserService : ICurrentUserService
{
    public User? CurrentUser { get; private set; }

    public event Action? OnUserChanged;

    public void SetCurrentUser(User? user)
    {
        CurrentUser = user;
        OnUserChanged?.Invoke();
    }
}
