// Stands in for Microsoft.Maui.Essentials' AppTheme.
namespace Microsoft.Maui.ApplicationModel
{
    public enum AppTheme
    {
        Unspecified,
        Light,
        Dark
    }
}
