/*
 * Reports device details from MAUI's DeviceInfo. Phones count as "Mobile" and every other idiom,
 * tablets included, as "Desktop".
 */
namespace StudyApp.Maui.Services;

public class MauiFormFactor : global::StudyApp.Application.Interfaces.IFormFactor
{
    public string GetFormFactor()
    {
        return DeviceInfo.Current.Idiom == DeviceIdiom.Phone ? "Mobile" : "Desktop";
    }

    public string GetDeviceIdName()
    {
        // Trim drops the edge space left when manufacturer or model is empty.
        return $"{DeviceInfo.Current.Manufacturer} {DeviceInfo.Current.Model}".Trim();
    }

    public string GetProductCode()
    {
        return "15";
    }
}
