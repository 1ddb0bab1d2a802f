// Stands in for Microsoft.Maui.Essentials' Microsoft.Maui.Media namespace. The app names it only in a using line
// (and MAUI's implicit usings), so the namespace must exist; nothing from it is called.
namespace Microsoft.Maui.Media
{
    public static class MediaPicker
    {
    }
}
