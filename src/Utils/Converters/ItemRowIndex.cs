/*
 * Value converter, also usable directly in XAML as a markup extension, that turns a list entry
 * into its zero-based position text, such as "2." for the third item.
 */
using System.Globalization;
using Microsoft.Maui.Controls.Xaml;
using StudyPlanner.Utils;
using StudyPlanner.Services;
using System.Runtime.CompilerServices;
using FluentValidation;

namespace StudyPlanner.Utils.Converters;

public class ItemRowIndex : IMarkupExtension, IValueConverter
{
    public object? ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
       
        // parameter must be the ListView whose ItemsSource holds the value; the counter starts at
        // -1, so an empty source yields "-1.".
        ListView list = (ListView)parameter;

        var index = -1;

        foreach (object item in list.ItemsSource)
        {
            index++;
            if (item.Equals(value))
                break;
        }

        return string.Format("{0}.", index);

    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value;
    }
}
