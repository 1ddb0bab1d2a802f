/*
 * Returns true when the bound string equals the converter parameter and false otherwise, so it
 * only works one way; converting back throws.
 */
using StudyPlanner.Models;
using System;
using System.Globalization;

namespace StudyPlanner.Utils.Converters
{
    public class StepHeadingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both casts throw if value or parameter is not a string, and two nulls compare equal.
            string input = (string)value;
            string param = (string)parameter;

            if (input == param)
            {
                return true;
            }
            return false;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
