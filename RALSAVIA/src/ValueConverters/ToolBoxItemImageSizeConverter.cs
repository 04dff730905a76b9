/*
 * Returns the display size, as a double, for a toolbox item's icon. The hardware, signal and
 * function-object types, and any type not listed, get 16. Software inputs and outputs get 18 when
 * their signal configuration is one of the CAN or connected kinds, matching the 18x18 icon files
 * used for those signals. Converting back returns null.
 */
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
            // Null gives null, but any other value that is not a toolbox item falls through and
            // returns 0.
            if (value is null) return null;

            // Stays 0 when the value is not a ToolBoxItem, or when a software item's configuration
            // matches none of the four types.
            double size = 0;

            if (value is Logic.ToolBoxItems.ToolBoxItem item)
            {
                switch (item.ItemType)
                {
                    case ItemType.DIGITAL_INPUT:
                    case ItemType.ANALOG_INPUT:
                    case ItemType.ANALOG_OUTPUT:
                    case ItemType.VALUE_INPUT:
                    case ItemType.VALUE_OUTPUT:
                    case ItemType.DIGITAL_OUTPUT:
                    case ItemType.DIGITAL_OR_ANALOG_OUTPUT:
                    case ItemType.DIGITAL_OR_VALUE_OUTPUT:
                    case ItemType.DIGITAL_INFOSIGNAL:
                    case ItemType.DIGITAL_CONTROL_SIGNAL:
                    case ItemType.ANALOG_INFO_SIGNAL:
                    case ItemType.VALUE_INFO_SIGNAL:
                    case ItemType.ANALOG_CONTROL_SIGNAL:
                    case ItemType.VALUE_CONTROL_SIGNAL:
                    case ItemType.FUNCTION_OBJECT_IXRANO_DEFINED:
                    case ItemType.FUNCTION_OBJECT_IXRANO_DEFINED_SWITCH:
                        size = 16;
                        break;
                    case ItemType.DIGITAL_SOFTWARE_INPUT:
                    case ItemType.DIGITAL_SOFTWARE_OUTPUT:
                    case ItemType.VALUE_SOFTWARE_INPUT:
                    case ItemType.VALUE_SOFTWARE_OUTPUT:
                        // Looked up from the project singleton on each conversion; only its
                        // runtime type matters here.
                        Ixrano.SignalConfiguration.SignalConfiguration sopsComponent = Logic.Project.Instance.SignalConfigurationManager.GetSignalConfigurationFromToolboxItem(item);

                        switch (sopsComponent)
                        {
                            case Ixrano.SignalConfiguration.InputCanSignalConfiguration _:
                            case Ixrano.SignalConfiguration.OutputCanSignalConfiguration _:
                            case Ixrano.SignalConfiguration.InputConnectedSignalConfiguration _:
                            case Ixrano.SignalConfiguration.OutputConnectedSignalConfiguration _:
                                size = 18;
                                break;
                        }
                        break;
                    // Unlisted item types, such as the internal get and set signals, get the same
                    // 16 as the explicit list above.
                    default:
                        size = 16;
                        break;
                }
            }

            // Boxed as a double; for example a DIGITAL_SOFTWARE_INPUT whose configuration is an
            // InputCanSignalConfiguration gives 18.0, while one with no configuration gives 0.
            return size;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
