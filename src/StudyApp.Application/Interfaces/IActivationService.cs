using StudyApp.Domain.Entities;

namespace StudyApp.Application.Interfaces;

/// <summary>The outcome of an activation attempt, with the message shown to the user.</summary>
public record ActivationResult(bool Success, string Message);

/// <summary>
/// The licence gate. Demo mode lets the app run on temporary data without an activation.
/// </summary>
public interface IActivationService
{
    Task<bool> IsActivatedAsync();
    Task<Activation?> GetActivationDetailsAsync();
    Task<ActivationResult> ActivateAsync(string email, string licenseKey);
    Task<bool> RecheckActivationAsync();
    event Action? OnActivationStatusChanged;
    bool IsDemoMode { get; }
    Task StartDemoModeAsync();
}
