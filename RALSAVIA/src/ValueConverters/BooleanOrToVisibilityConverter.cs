/*
 * Combines several bound values with a logical OR and maps the result to a Visibility: Visible
 * when any value is true, otherwise HiddenVisibility, with IsInverted flipping the outcome before
 * the mapping.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Ixrano.RALSAVIA.Application.ValueConverters
{
    class BooleanOrToVisibilityConverter : IMultiValueConverter
    {

        public Visibility HiddenVisibility { get; set; }

        public bool IsInverted { get; set; }

        public BooleanOrToVisibilityConverter()
        {
            // Collapsed hides the element without reserving layout space; set Hidden to keep the
            // space.
            HiddenVisibility = Visibility.Collapsed;
            IsInverted = false;
        }

        public object Convert(object[] values, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Values that are not IConvertible, such as null or DependencyProperty.UnsetValue, are
            // skipped; a convertible non-boolean string like "abc" makes Convert.ToBoolean throw.
            // With no values, the result is false.
            bool result = values.OfType<IConvertible>().Any(System.Convert.ToBoolean);

            if (IsInverted)
            {
                result = !result;
            }

            return result ? Visibility.Visible : HiddenVisibility;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
