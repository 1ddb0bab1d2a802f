// Stands in for Microsoft.Maui.Essentials' Microsoft.Maui.Accessibility namespace. Only MAUI's implicit usings name it,
// so the namespace must exist; nothing from it is called.
namespace Microsoft.Maui.Accessibility
{
    public static class SemanticScreenReader
    {
    }
}
