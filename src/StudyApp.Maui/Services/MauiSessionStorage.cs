/*
 * Stores session values in the device's MAUI Preferences. Strings are kept as they are, and any
 * other value is saved as JSON text.
 */
using StudyApp.Application.Interfaces;
using System.Text.Json;

namespace StudyApp.Maui.Services;

public class MauiSessionStorage : ISessionStorage
{
    public Task<T?> GetAsync<T>(string key)
    {
        var value = Preferences.Default.Get<string?>(key, null);
        // A missing or empty entry returns the default for T, such as null, or 0 for int.
        if (string.IsNullOrEmpty(value)) return Task.FromResult(default(T));

        if (typeof(T) == typeof(string)) return Task.FromResult((T?)(object)value);

        try
        {
            return Task.FromResult(JsonSerializer.Deserialize<T>(value));
        }
        catch
        {
            // Stored text that is not valid JSON for T also yields the default instead of
            // throwing.
            return Task.FromResult(default(T));
        }
    }

    public Task SetAsync<T>(string key, T value)
    {
        if (value is string s)
        {
            Preferences.Default.Set(key, s);
        }
        else
        {
            Preferences.Default.Set(key, JsonSerializer.Serialize(value));
        }
        return Task.CompletedTask;
    }

    public Task DeleteAsync(string key)
    {
        Preferences.Default.Remove(key);
        return Task.CompletedTask;
    }
}
