// Stands in for Microsoft.Maui.Controls' smaller namespaces that the app's files name.

// Shapes: RoundRectangle (the XAML's Border.StrokeShape). Path is left out: the XAML step does not create it, and a Path
// type here would make `Path.Combine` ambiguous in the file that imports this namespace.
namespace Microsoft.Maui.Controls.Shapes
{
    public class RoundRectangle : View
    {
    }
}

// Present only so the app's `using Microsoft.Maui.Controls.PlatformConfiguration;` compiles; the app uses nothing from it.
namespace Microsoft.Maui.Controls.PlatformConfiguration
{
    public sealed class iOS
    {
    }
}

// iOS-only page setting named by MenuPage.xaml (ios:Page.UseSafeArea); kept as a value, it means nothing on Android.
namespace Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific
{
    public static class Page
    {
        public static readonly BindableProperty UseSafeAreaProperty = BindableProperty.CreateAttached("UseSafeArea", typeof(bool), typeof(Page), false);

        public static void SetUseSafeArea(BindableObject element, bool value)
        {
            element.SetValue(UseSafeAreaProperty, value);
        }
    }
}

// Present only so the app's `using Microsoft.Maui.Controls.Compatibility;` compiles; the app uses nothing from it.
namespace Microsoft.Maui.Controls.Compatibility
{
    public static class Forms
    {
    }
}

// Present only so the app's `using Microsoft.Maui.Controls.Platform;` compiles; the app uses nothing from it.
namespace Microsoft.Maui.Controls.Platform
{
    public class PlatformEffect
    {
    }
}
