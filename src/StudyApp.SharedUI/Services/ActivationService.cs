/*
 * The app's licence gate. An activation is granted only by the licence server named by the
 * configuration value LicenseServerUrl, and is then kept in the host's session storage. Demo mode
 * lets the app run on temporary data instead. One instance serves the whole app, so the window
 * and every page share its demo-mode state.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using StudyApp.Application.Interfaces;
using StudyApp.Domain.Entities;

namespace StudyApp.SharedUI.Services;

public class ActivationService : IActivationService
{
    private const string StorageKey = "activation";

    private readonly HttpClient _http;
    private readonly IFormFactor _formFactor;
    private readonly ISessionStorage _sessionStorage;
    private readonly IServiceScopeFactory _scopeFactory;
    private readonly string? _licenseServerUrl;

    public ActivationService(HttpClient http, IFormFactor formFactor, ISessionStorage sessionStorage, IServiceScopeFactory scopeFactory, IConfiguration configuration)
    {
        _http = http;
        _formFactor = formFactor;
        _sessionStorage = sessionStorage;
        _scopeFactory = scopeFactory;
        _licenseServerUrl = configuration["LicenseServerUrl"];
    }

    public event Action? OnActivationStatusChanged;

    public bool IsDemoMode { get; private set; }

    public async Task<bool> IsActivatedAsync()
    {
        return (await GetActivationDetailsAsync())?.IsActivated == true;
    }

    public Task<Activation?> GetActivationDetailsAsync()
    {
        return _sessionStorage.GetAsync<Activation>(StorageKey);
    }

    public async Task<ActivationResult> ActivateAsync(string email, string licenseKey)
    {
        if (string.IsNullOrWhiteSpace(email) || !email.Contains("@"))
            return new ActivationResult(false, "Please enter a valid email address.");

        if (string.IsNullOrWhiteSpace(licenseKey))
            return new ActivationResult(false, "Activation Key cannot be empty.");

        var activation = new Activation
        {
            Email = email.Trim(),
            LicenseKey = licenseKey.Trim(),
            ActivatedAt = DateTime.UtcNow,
            DeviceId = _formFactor.GetDeviceIdName(),
            IsActivated = true
        };
        var result = await AskLicenseServerAsync(activation);
        if (!result.Success) return result;

        await _sessionStorage.SetAsync(StorageKey, activation);
        IsDemoMode = false;
        OnActivationStatusChanged?.Invoke();
        return result;
    }

    /// <summary>
    /// Sends the stored activation to the licence server again and drops it unless the server
    /// still accepts it.
    /// </summary>
    public async Task<bool> RecheckActivationAsync()
    {
        var activation = await GetActivationDetailsAsync();
        if (activation == null) return false;
        if ((await AskLicenseServerAsync(activation)).Success) return true;

        await _sessionStorage.DeleteAsync(StorageKey);
        OnActivationStatusChanged?.Invoke();
        return false;
    }

    /// <summary>
    /// Resets the data to the demo student in a scope of its own, so its database context is
    /// disposed once the reset is done.
    /// </summary>
    public async Task StartDemoModeAsync()
    {
        using (var scope = _scopeFactory.CreateScope())
        {
            await scope.ServiceProvider.GetRequiredService<IDemoResetService>().ResetDemoDataAsync();
        }
        IsDemoMode = true;
        OnActivationStatusChanged?.Invoke();
    }

    /// <summary>
    /// Posts email, key, device name and product code. Only a success status that carries a
    /// successful result counts as a yes; no server or no readable answer is a failure.
    /// </summary>
    private async Task<ActivationResult> AskLicenseServerAsync(Activation activation)
    {
        if (string.IsNullOrWhiteSpace(_licenseServerUrl))
            return new ActivationResult(false, "No licence server is set up, so the app cannot be activated.");

        try
        {
            using var response = await _http.PostAsJsonAsync(_licenseServerUrl, new
            {
                activation.Email,
                activation.LicenseKey,
                DeviceName = activation.DeviceId,
                ProductCode = _formFactor.GetProductCode()
            });
            var result = await response.Content.ReadFromJsonAsync<ActivationResult>();
            if (result == null) return new ActivationResult(false, "The licence server gave no answer.");
            return response.IsSuccessStatusCode ? result : result with { Success = false };
        }
        catch (Exception e) when (e is HttpRequestException or TaskCanceledException or JsonException or NotSupportedException)
        {
            return new ActivationResult(false, "The licence server could not be reached. Please try again later.");
        }
    }
}
