/*
 * Chooses the font weight for a bound toolbox item from the project's status manager: Regular when
 * the item is used in the scheme, Light when it is not, so unused items look fainter.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Application.ValueConverters
{
	/// <summary>
	/// This converter checks for a ToolBoxIo if it is used in the scheme and returns a fontWeight corresponding to the use (used/not used)
	/// </summary>
	public class IsIoUsedToFontWeightConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (values == null || values.Length == 0)
			{
				return null;
			}

			// Only the first value is checked; a null or non-ToolBoxItem value gets Light, and an
			// empty or null values array gives null.
			if (values[0] is ToolBoxItem toolBoxItem && Project.Instance.ToolBoxItemStatusManager.GetIfItemIsUsed(toolBoxItem))
			{
				return FontWeights.Regular;
			}

			return FontWeights.Light;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
