/*
 * Builds the menu entries for a list of schemes: the second bound value supplies SchemeInformation
 * records and the third supplies the ToolBoxItem whose errors are checked per scheme. Records are
 * reduced to one per SchemeName, then each becomes a MenuItem with a trimmed alias header and a
 * 12-pixel connected or disconnected icon. A null or wrongly typed list yields an empty collection
 * rather than null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Application.ValueConverters
{
	/// <summary>
	/// This converter converts ObservableCollection of SchemeInformation to ObservableCollection of MenuItems
	/// </summary>
	public class StringToMenuItemConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			ObservableCollection<SchemeInformation> schemeInformationCollection =
				values[1] as ObservableCollection<SchemeInformation>;
			var schemeMenuItems = new ObservableCollection<MenuItem>();

			if (schemeInformationCollection == null)
			{
				return schemeMenuItems;
			}

			// Make sure all schemes are unique
			var schemeInformationDictionary = new Dictionary<string, SchemeInformation>();
			// Where is evaluated lazily, so each record is tested against the names already added;
			// for names A, B, A only the first A survives, giving two entries.
			foreach (var si in schemeInformationCollection.Where(schemeInformation =>
				!schemeInformationDictionary.ContainsKey(schemeInformation.SchemeName)))
			{
				schemeInformationDictionary.Add(si.SchemeName, si);
			}

			foreach (var item in schemeInformationDictionary)
			{
				var text = item.Value.SchemeNameAlias;
				var schemeName = item.Value.SchemeName;
				var textBlock = new TextBlock()
				{
					Text = text,
					TextTrimming = System.Windows.TextTrimming.CharacterEllipsis,
					ToolTip = text
				};

				// DataContext carries the whole SchemeInformation, so bindings and handlers on the
				// menu item see the scheme record.
				var menuItem = new MenuItem() { Header = textBlock, DataContext = item.Value };
				// A third value that is not a ToolBoxItem (for example, not yet resolved) is treated
				// as having no errors.
				if (values[2] is ToolBoxItem && Project.Instance.ToolBoxItemStatusManager.GetIfItemHasErrors((ToolBoxItem)values[2], schemeName))
				{
					var image = new Image
					{
						Source = new BitmapImage(new Uri("pack://application:,,,/RALSAVIA;component/Resources/disconnected.png"))
					};
					image.Width = image.Height = 12;
					menuItem.Icon = image;
				}
				else
				{
					var image = new Image
					{
						Source = new BitmapImage(new Uri("pack://application:,,,/RALSAVIA;component/Resources/connected2.png"))
					};
					image.Width = image.Height = 12;
					menuItem.Icon = image;
				}

				schemeMenuItems.Add(menuItem);
			}

			return schemeMenuItems;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
			System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
