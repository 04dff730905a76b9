/*
 * Shows a multiple-use marker for output items that allow multiple uses: the MultipleUse image
 * when the project marks the item as used, its grey variant when not. Outputs that disallow
 * multiple uses, non-output values and an empty value array yield null, and converting back
 * returns null.
 */
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Ixrano.RALSAVIA.Application.ValueConverters
{
    public class IsIoUsedToMultipleUseImageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0)
                return null;

            BitmapImage image = new BitmapImage();
            image.BeginInit();

            if (values[0] is ToolBoxItemOutput item)
            {
                bool isUsed = Project.Instance.ToolBoxItemStatusManager.GetIfItemIsUsed(item);

                if (isUsed)
                {
                    if (item.IsMultipleUsesAllowed)
                        image.UriSource = new Uri(@"./Resources/MultipleUse.png", UriKind.Relative);
                }
                else
                {
                    if (item.IsMultipleUsesAllowed)
                        image.UriSource = new Uri(@"./Resources/MultipleUseGrey.png", UriKind.Relative);
                }
            }

            // Reached with no URI for non-output values and for outputs without
            // IsMultipleUsesAllowed; returning here avoids finishing a bitmap that has no source.
            if (image.UriSource == null)
                return null;

            image.EndInit();

            return image;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
