/*
 * Shows a bound value as its string form and parses edited text back to an int, giving an empty
 * string for null and 0 for null or unparsable text.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixrano.RALSAVIA.Application.ValueConverters
{
    public class IntToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string valueString = value?.ToString();
            return valueString ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int result;
            // For example "42" gives 42, while "4.2" or "" fall back to 0 instead of causing a
            // binding error.
            if (value != null && int.TryParse(value.ToString(), out result))
            {
                return result;
            }

            return 0;
        }
    }
}
