// Stands in for CommunityToolkit.Maui: the builder hook and the inverted-bool converter the app uses, and one type for
// each toolkit namespace the app's files import.
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        // On the device this registers the toolkit's handlers; nothing here needs registering.
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder)
        {
            return builder;
        }
    }
}

namespace CommunityToolkit.Maui.Converters
{
    public class InvertedBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}

// Present only so the app's `using CommunityToolkit.Maui.Views;` compiles; the app uses nothing from it.
namespace CommunityToolkit.Maui.Views
{
    public class Popup
    {
    }
}

// Present only so the app's `using CommunityToolkit.Maui.Core.Extensions;` compiles; the app uses nothing from it.
namespace CommunityToolkit.Maui.Core.Extensions
{
    public static class ObservableCollectionExtensions
    {
    }
}

// Present only so the app's `using CommunityToolkit.Maui.Core.Primitives;` compiles; the app uses nothing from it.
namespace CommunityToolkit.Maui.Core.Primitives
{
    public enum MediaElementState
    {
    }
}
