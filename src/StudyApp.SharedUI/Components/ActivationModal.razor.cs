/*
 * The activation dialog. It opens by itself when the app is neither activated nor in demo mode,
 * and cannot be dismissed then: only an activation the licence server accepts, or demo mode, gets
 * past it. The demo banner opens it again through Open.
 */
using Microsoft.AspNetCore.Components;
using StudyApp.SharedUI.Services;

namespace StudyApp.SharedUI.Components;

public partial class ActivationModal
{
    [Inject] private ActivationService ActivationService { get; set; } = null!;

    [Parameter] public EventCallback OnActivated { get; set; }

    private bool _isOpen;
    private bool _busy;
    private string _email = string.Empty;
    private string _licenseKey = string.Empty;
    private string _message = string.Empty;

    protected override async Task OnInitializedAsync()
    {
        _isOpen = !ActivationService.IsDemoMode && !await ActivationService.IsActivatedAsync();
    }

    public void Open()
    {
        _message = string.Empty;
        _isOpen = true;
        StateHasChanged();
    }

    private void Close()
    {
        _isOpen = false;
    }

    /// <summary>A refusal keeps the dialog open with the message it came with.</summary>
    private async Task Activate()
    {
        _busy = true;
        var result = await ActivationService.ActivateAsync(_email, _licenseKey);
        _busy = false;
        if (!result.Success)
        {
            _message = result.Message;
            return;
        }
        await CloseActivatedAsync();
    }

    private async Task TryDemo()
    {
        await ActivationService.StartDemoModeAsync();
        await CloseActivatedAsync();
    }

    private async Task CloseActivatedAsync()
    {
        _isOpen = false;
        _message = string.Empty;
        await OnActivated.InvokeAsync();
    }
}
