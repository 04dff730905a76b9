/*
 * Picks the text brush for a bound toolbox item: black when the project's status manager reports
 * the item as used in the scheme, gray otherwise. Only the first bound value is read.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Application.ValueConverters
{
	/// <summary>
	/// This converter checks for an UIIO if it is used in the scheme and returns a brush with a color corresponding to the use (used/not used)
	/// </summary>
	public class IsIoUsedToColorConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (values == null || values.Length == 0)
			{
				return null;
			}

			// A null first value, or one that is not a ToolBoxItem, falls through to gray.
			if (values[0] is ToolBoxItem uiIo && Project.Instance.ToolBoxItemStatusManager.GetIfItemIsUsed(uiIo))
			{
				return Brushes.Black;
			}

			return Brushes.Gray;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
