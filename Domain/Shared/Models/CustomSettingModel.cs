namespace Shared.Models;

/// <summary>
/// Bound from the CustomSetting section of appsettings.json.
/// </summary>
public class CustomSettingModel
{
}
