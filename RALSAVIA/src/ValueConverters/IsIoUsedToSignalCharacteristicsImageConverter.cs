/*
 * Chooses a signal-characteristics icon for a toolbox item passed as the first binding value,
 * using a black variant when the project marks the item as used and the plain file otherwise. Each
 * group of item types maps to one image file, with two refinements: items of the combined output
 * types that are outputs with PWM support get a PWM image, and value-type items whose BicItem is a
 * resistance input pin get a resistance image. Item types without a case, and values that are not
 * toolbox items, yield null.
 */
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Ixrano.RALSAVIA.Application.ValueConverters
{
    public class IsIoUsedToSignalCharacteristicsImageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0)
                return null;

            // Shared prefix for every image file name chosen below.
            const string imageFolderPath = @"./Resources/";
            BitmapImage image = new BitmapImage();
            image.BeginInit();

            // Returns before EndInit, leaving the begun bitmap unused, when the first value is not
            // a ToolBoxItem.
            if (!(values[0] is ToolBoxItem item))
                return null;

            ItemType itemType = item.ItemType;
            // Looked up once to choose between the two switch blocks below, which list the same
            // item types.
            bool isUsed = Project.Instance.ToolBoxItemStatusManager.GetIfItemIsUsed(item);
            
            if (isUsed)
            {
                switch (itemType)
                {
                    case ItemType.DIGITAL_INPUT:
                    case ItemType.DIGITAL_OUTPUT:
                    case ItemType.DIGITAL_INFOSIGNAL:
                    case ItemType.DIGITAL_CONTROL_SIGNAL:
                        image.UriSource = new Uri(imageFolderPath + "NEW_digital_signal_black_v2.png", UriKind.Relative);
                        break;
                    case ItemType.ANALOG_INPUT:
                    case ItemType.ANALOG_OUTPUT:
                    case ItemType.ANALOG_INFO_SIGNAL:
                    case ItemType.ANALOG_CONTROL_SIGNAL:
                        image.UriSource = new Uri(imageFolderPath + "NEW_analog_signal_black_v2.png", UriKind.Relative);
                        break;
                    case ItemType.DIGITAL_OR_ANALOG_OUTPUT:
                    case ItemType.DIGITAL_OR_VALUE_OUTPUT:
                        // The property pattern matches only a ToolBoxItemOutput whose
                        // HasPWMSupport is true; any other item of these two types, including
                        // non-output items, gets the plain combined image.
                        if (item is ToolBoxItemOutput { HasPWMSupport: true })
                            image.UriSource = new Uri(imageFolderPath + "analog_digital_pwm_black_v5.png", UriKind.Relative);
                        else
                            image.UriSource = new Uri(imageFolderPath + "NEW_analogdigital_signal_black_v2.png", UriKind.Relative);
                        break;
                    // VALUE_OUTPUT uses the PWM image without checking HasPWMSupport.
                    case ItemType.VALUE_OUTPUT:
                        image.UriSource = new Uri(imageFolderPath + "pwm_signal_black_v3.png", UriKind.Relative);
                        break;
                    case ItemType.VALUE_INPUT:
                    case ItemType.VALUE_INFO_SIGNAL:
                    case ItemType.VALUE_CONTROL_SIGNAL:
                        // Value inputs and signals backed by a resistance input pin get the
                        // resistance image; the rest fall back to the same analog file as the
                        // analog types.
                        if (item.BicItem is Obvavia.LanguageModel.Inputs.IResistanceInputPin)
                        {
                            image.UriSource = new Uri(imageFolderPath + "analog_resistance_v4_black.png", UriKind.Relative);
                        }
                        else
                        {
                            image.UriSource = new Uri(imageFolderPath + "NEW_analog_signal_black_v2.png", UriKind.Relative);
                        }
                        break;
                }
            }
            else
            {
                // Mirrors the used branch case for case, choosing the file names without the black
                // suffix.
                switch (itemType)
                {
                    case ItemType.DIGITAL_INPUT:
                    case ItemType.DIGITAL_OUTPUT:
                    case ItemType.DIGITAL_INFOSIGNAL:
                    case ItemType.DIGITAL_CONTROL_SIGNAL:
                        image.UriSource = new Uri(imageFolderPath + "NEW_digital_signal_v2.png", UriKind.Relative);
                        break;
                    case ItemType.ANALOG_INPUT:
                    case ItemType.ANALOG_OUTPUT:
                    case ItemType.ANALOG_INFO_SIGNAL:
                    case ItemType.ANALOG_CONTROL_SIGNAL:
                        image.UriSource = new Uri(imageFolderPath + "NEW_analog_signal_v2.png", UriKind.Relative);
                        break;
                    case ItemType.DIGITAL_OR_ANALOG_OUTPUT:
                    case ItemType.DIGITAL_OR_VALUE_OUTPUT:
                        if (item is ToolBoxItemOutput { HasPWMSupport: true })
                            image.UriSource = new Uri(imageFolderPath + "analog_digital_pwm_v5.png", UriKind.Relative);
                        else
                            image.UriSource = new Uri(imageFolderPath + "NEW_analogdigital_signal_v2.png", UriKind.Relative);
                        break;
                    case ItemType.VALUE_OUTPUT:
                        image.UriSource = new Uri(imageFolderPath + "pwm_signal_v3.png", UriKind.Relative);
                        break;
                    case ItemType.VALUE_INPUT:
                    case ItemType.VALUE_INFO_SIGNAL:
                    case ItemType.VALUE_CONTROL_SIGNAL:
                        if (item.BicItem is Obvavia.LanguageModel.Inputs.IResistanceInputPin)
                        {
                            image.UriSource = new Uri(imageFolderPath + "analog_resistance_v4.png", UriKind.Relative);
                        }
                        else
                        {
                            image.UriSource = new Uri(imageFolderPath + "NEW_analog_signal_v2.png", UriKind.Relative);
                        }
                        break;
                }
            }

            // Types with no case, such as the software inputs and outputs or the function objects,
            // leave UriSource null, so null is returned instead of finishing a bitmap without a
            // source.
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
