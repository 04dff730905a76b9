using Ixrano.RALSAVIA.Infrastructure;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixrano.RALSAVIA.Application.ValueConverters
{
    public class ToolBoxItemImageSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is null) return null;

            double size = 0;

            if (value is Logic.ToolBoxItems.ToolBoxItem item)
            {
                switch (item.ItemType)
                {
                    case ItemType.DigitalInput:
                    case ItemType.AnalogInput:
                    case ItemType.AnalogOutput:
                    case ItemType.ResistanceInput:
                    case ItemType.PwmOutput:
                    case ItemType.DigitalOutput:
                    case ItemType.AnalogDigitalOutput:
                    case ItemType.Output:
                    case ItemType.DigitalInfoSignal:
                    case ItemType.DigitalFunctionSignal:
                    case ItemType.AnalogInfoSignal:
                    case ItemType.ResistanceInfoSignal:
                    case ItemType.AnalogFunctionSignal:
                    case ItemType.ResistanceFunctionSignal:
                    case ItemType.FunctionObject:
                    case ItemType.FunctionObjectSwitch:
                        size = 16;
                        break;
                    case ItemType.CanSignalIn:
                    case ItemType.CanSignalOut:
                    case ItemType.ExternalConnectedSignalIn:
                    case ItemType.ExternalConnectedSignalOut:
                        Ixrano.SignalConfiguration.SignalConfiguration sopsComponent = Logic.Project.Instance.SignalConfigurationManager.GetSignalConfigurationFromToolboxItem(item);

                        switch (sopsComponent)
                        {
                            case Obvavia.SignalConfig.InputCanSignalConfiguration _:
                            case Obvavia.SignalConfig.OutputCanSignalConfiguration _:
                            case Obvavia.SignalConfig.InputConnectedSignalConfiguration _:
                            case Obvavia.SignalConfig.OutputConnectedSignalConfiguration _:
                                size = 18;
                                break;
                        }
                        break;
                    default:
                        size = 16;
                        break;
                }
            }

            return size;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
