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

            const string imageFolderPath = @"./Resources/";
            BitmapImage image = new BitmapImage();
            image.BeginInit();

            if (!(values[0] is ToolBoxItem item))
                return null;

            ItemType itemType = item.ItemType;
            bool isUsed = Project.Instance.ToolBoxItemStatusManager.GetIfItemIsUsed(item);
            
            if (isUsed)
            {
                switch (itemType)
                {
                    case ItemType.DigitalInput:
                    case ItemType.DigitalOutput:
                    case ItemType.DigitalInfoSignal:
                    case ItemType.DigitalFunctionSignal:
                        image.UriSource = new Uri(imageFolderPath + "NEW_digital_signal_black_v2.png", UriKind.Relative);
                        break;
                    case ItemType.AnalogInput:
                    case ItemType.AnalogOutput:
                    case ItemType.AnalogInfoSignal:
                    case ItemType.AnalogFunctionSignal:
                        image.UriSource = new Uri(imageFolderPath + "NEW_analog_signal_black_v2.png", UriKind.Relative);
                        break;
                    case ItemType.AnalogDigitalOutput:
                    case ItemType.Output:
                        if (item is ToolBoxItemOutput { HasPWMSupport: true })
                            image.UriSource = new Uri(imageFolderPath + "analog_digital_pwm_black_v5.png", UriKind.Relative);
                        else
                            image.UriSource = new Uri(imageFolderPath + "NEW_analogdigital_signal_black_v2.png", UriKind.Relative);
                        break;
                    case ItemType.PwmOutput:
                        image.UriSource = new Uri(imageFolderPath + "pwm_signal_black_v3.png", UriKind.Relative);
                        break;
                    case ItemType.ResistanceInput:
                    case ItemType.ResistanceInfoSignal:
                    case ItemType.ResistanceFunctionSignal:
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
                switch (itemType)
                {
                    case ItemType.DigitalInput:
                    case ItemType.DigitalOutput:
                    case ItemType.DigitalInfoSignal:
                    case ItemType.DigitalFunctionSignal:
                        image.UriSource = new Uri(imageFolderPath + "NEW_digital_signal_v2.png", UriKind.Relative);
                        break;
                    case ItemType.AnalogInput:
                    case ItemType.AnalogOutput:
                    case ItemType.AnalogInfoSignal:
                    case ItemType.AnalogFunctionSignal:
                        image.UriSource = new Uri(imageFolderPath + "NEW_analog_signal_v2.png", UriKind.Relative);
                        break;
                    case ItemType.AnalogDigitalOutput:
                    case ItemType.Output:
                        if (item is ToolBoxItemOutput { HasPWMSupport: true })
                            image.UriSource = new Uri(imageFolderPath + "analog_digital_pwm_v5.png", UriKind.Relative);
                        else
                            image.UriSource = new Uri(imageFolderPath + "NEW_analogdigital_signal_v2.png", UriKind.Relative);
                        break;
                    case ItemType.PwmOutput:
                        image.UriSource = new Uri(imageFolderPath + "pwm_signal_v3.png", UriKind.Relative);
                        break;
                    case ItemType.ResistanceInput:
                    case ItemType.ResistanceInfoSignal:
                    case ItemType.ResistanceFunctionSignal:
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
