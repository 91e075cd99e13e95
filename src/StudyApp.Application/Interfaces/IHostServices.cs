/*
 * What the host program hands in: the device it runs on and a small key-value store that outlives
 * the window.
 */
namespace StudyApp.Application.Interfaces;

public interface IFormFactor
{
    string GetFormFactor();
    string GetDeviceIdName();
    string GetProductCode();
}

public interface ISessionStorage
{
    Task<T?> GetAsync<T>(string key);
    Task SetAsync<T>(string key, T value);
    Task DeleteAsync(string key);
}
