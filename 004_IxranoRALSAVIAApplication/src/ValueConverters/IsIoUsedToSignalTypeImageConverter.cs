using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Ixrano.RALSAVIA.Application.ValueConverters
{
    public class IsIoUsedToSignalTypeImageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0)
                return null;

            BitmapImage image = new BitmapImage();
            image.BeginInit();

            if (values[0] is ToolBoxItem item)
            {
                switch (item.ItemType)
                {
                    case ItemType.DigitalInput:
                    case ItemType.AnalogInput:
                    case ItemType.ResistanceInput:
                        image.UriSource = new Uri("./Resources/physical_in.png", UriKind.Relative);
                        break;
                    case ItemType.AnalogOutput:
                    case ItemType.PwmOutput:
                    case ItemType.DigitalOutput:
                    case ItemType.AnalogDigitalOutput:
                    case ItemType.Output:
                        image.UriSource = new Uri("./Resources/physical_out.png", UriKind.Relative);
                        break;
                    case ItemType.DigitalInfoSignal:
                    case ItemType.AnalogInfoSignal:
                    case ItemType.ResistanceInfoSignal:
                        image.UriSource = new Uri("./Resources/info_signal.png", UriKind.Relative);
                        break;
                    case ItemType.DigitalFunctionSignal:
                    case ItemType.AnalogFunctionSignal:
                    case ItemType.ResistanceFunctionSignal:
                        image.UriSource = new Uri("./Resources/function_signal.png", UriKind.Relative);
                        break;
                    case ItemType.FunctionObject:
                        image.UriSource = new Uri("./Resources/function_object_icon.png", UriKind.Relative);
                        break;
                    case ItemType.FunctionObjectSwitch:
                        image.UriSource = new Uri("./Resources/function_object_switch_icon.png", UriKind.Relative);
                        break;
                    case ItemType.CanSignalIn:
                    case ItemType.CanSignalOut:
                    case ItemType.ExternalConnectedSignalIn:
                    case ItemType.ExternalConnectedSignalOut:
                        {
                            var signalConfiguration =Project.Instance.SignalConfigurationManager.GetSignalConfigurationFromToolboxItem(item);

                        switch (signalConfiguration)
                        {
                            case Obvavia.SignalConfig.InputCanSignalConfiguration _:
                                image.UriSource = new Uri("./Resources/ExternalInformationSignal_v2_18x18.png", UriKind.Relative);
                                break;
                            case Obvavia.SignalConfig.OutputCanSignalConfiguration _:
                                image.UriSource = new Uri("./Resources/ExternalFunctionRequest_v2_18x18.png", UriKind.Relative);
                                break;
                            case Obvavia.SignalConfig.InputConnectedSignalConfiguration _:
                                image.UriSource = new Uri("./Resources/InformationSignalFromCloudService_v1_18x18.png", UriKind.Relative);
                                break;
                            case Obvavia.SignalConfig.OutputConnectedSignalConfiguration _:
                                image.UriSource = new Uri("./Resources/FunctionRequestToCloudService_v1_18x18.png", UriKind.Relative);
                                break;
                        }
                        }
                        break;
                    case ItemType.InfoSignalMask:
                        image.UriSource = new Uri("./Resources/info_signal.png", UriKind.Relative);
                        break;
                    case ItemType.FunctionSignalMask:
                        image.UriSource = new Uri("./Resources/function_signal.png", UriKind.Relative);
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
