// Stands in for Microsoft.Maui.Controls' smaller namespaces that the app's files name.

// Shapes: RoundRectangle (the XAML's Border.StrokeShape). Path is left out: the XAML step does not create it, and a Path
// type here would make `Path.Combine` ambiguous in the file that imports this namespace.
namespace Microsoft.Maui.Controls.Shapes
{
    public class RoundRectangle : View
    {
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
