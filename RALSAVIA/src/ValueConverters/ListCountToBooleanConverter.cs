/*
 * Gives true only when the first bound value is an IList with at least one element; an empty list,
 * a value that is not an IList, or an empty values array all give false. Converting back yields
 * null.
 */
using System;
using System.Collections;
using System.Windows.Data;

namespace Ixrano.RALSAVIA.Application.ValueConverters
{
	/// <summary>
	/// This converts data to true if the first value is a list that contains any items
	/// </summary>
	internal class ListCountToBooleanConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter,
			System.Globalization.CultureInfo culture)
		{
			if (values.Length > 0 && values[0] is IList list)
			{
				return list.Count > 0;
			}

			return false;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
			System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
