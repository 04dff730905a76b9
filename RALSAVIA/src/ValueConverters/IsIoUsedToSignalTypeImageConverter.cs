/*
 * Maps a toolbox item's ItemType to an icon telling where its signal comes from or goes: physical
 * input, physical output, information signal, function signal, or one of the two function-object
 * kinds. Software inputs and outputs get an icon chosen by the runtime class of the signal
 * configuration the project holds for the item. Internal get and set signals reuse the information
 * and function signal icons. The project's used state is not consulted. Unmatched types or
 * configurations, and values that are not toolbox items, yield null.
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
    public class IsIoUsedToSignalTypeImageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0)
                return null;

            BitmapImage image = new BitmapImage();
            image.BeginInit();

            // Only values[0] is read; an empty array was handled above, and a value that is not an
            // item skips the switch.
            if (values[0] is ToolBoxItem item)
            {
                switch (item.ItemType)
                {
                    case ItemType.DIGITAL_INPUT:
                    case ItemType.ANALOG_INPUT:
                    case ItemType.VALUE_INPUT:
                        image.UriSource = new Uri("./Resources/physical_in.png", UriKind.Relative);
                        break;
                    case ItemType.ANALOG_OUTPUT:
                    case ItemType.VALUE_OUTPUT:
                    case ItemType.DIGITAL_OUTPUT:
                    case ItemType.DIGITAL_OR_ANALOG_OUTPUT:
                    case ItemType.DIGITAL_OR_VALUE_OUTPUT:
                        image.UriSource = new Uri("./Resources/physical_out.png", UriKind.Relative);
                        break;
                    case ItemType.DIGITAL_INFOSIGNAL:
                    case ItemType.ANALOG_INFO_SIGNAL:
                    case ItemType.VALUE_INFO_SIGNAL:
                        image.UriSource = new Uri("./Resources/info_signal.png", UriKind.Relative);
                        break;
                    case ItemType.DIGITAL_CONTROL_SIGNAL:
                    case ItemType.ANALOG_CONTROL_SIGNAL:
                    case ItemType.VALUE_CONTROL_SIGNAL:
                        image.UriSource = new Uri("./Resources/function_signal.png", UriKind.Relative);
                        break;
                    case ItemType.FUNCTION_OBJECT_IXRANO_DEFINED:
                        image.UriSource = new Uri("./Resources/function_object_icon.png", UriKind.Relative);
                        break;
                    case ItemType.FUNCTION_OBJECT_IXRANO_DEFINED_SWITCH:
                        image.UriSource = new Uri("./Resources/function_object_switch_icon.png", UriKind.Relative);
                        break;
                    case ItemType.DIGITAL_SOFTWARE_INPUT:
                    case ItemType.DIGITAL_SOFTWARE_OUTPUT:
                    case ItemType.VALUE_SOFTWARE_INPUT:
                    case ItemType.VALUE_SOFTWARE_OUTPUT:
                        {
                            // The configuration is fetched only for the software item types, from
                            // the project-wide SignalConfigurationManager.
                            var signalConfiguration =Project.Instance.SignalConfigurationManager.GetSignalConfigurationFromToolboxItem(item);

                        // Type patterns choose between CAN input, CAN output, connected input and
                        // connected output configurations; any other configuration, or null,
                        // matches no case and leaves no URI.
                        switch (signalConfiguration)
                        {
                            case Ixrano.SignalConfiguration.InputCanSignalConfiguration _:
                                image.UriSource = new Uri("./Resources/ExternalInformationSignal_v2_18x18.png", UriKind.Relative);
                                break;
                            case Ixrano.SignalConfiguration.OutputCanSignalConfiguration _:
                                image.UriSource = new Uri("./Resources/ExternalFunctionRequest_v2_18x18.png", UriKind.Relative);
                                break;
                            case Ixrano.SignalConfiguration.InputConnectedSignalConfiguration _:
                                image.UriSource = new Uri("./Resources/InformationSignalFromCloudService_v1_18x18.png", UriKind.Relative);
                                break;
                            case Ixrano.SignalConfiguration.OutputConnectedSignalConfiguration _:
                                image.UriSource = new Uri("./Resources/FunctionRequestToCloudService_v1_18x18.png", UriKind.Relative);
                                break;
                        }
                        }
                        break;
                    // Internal get signals share the information signal icon and internal set
                    // signals the function signal icon, so both look like their non-internal
                    // counterparts.
                    case ItemType.INTERNAL_GET_SIGNAL:
                        image.UriSource = new Uri("./Resources/info_signal.png", UriKind.Relative);
                        break;
                    case ItemType.INTERNAL_SET_SIGNAL:
                        image.UriSource = new Uri("./Resources/function_signal.png", UriKind.Relative);
                        break;
                }
            }

            // Reached with no URI for unlisted types or unmatched configurations; returning here
            // skips EndInit, which needs a source.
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
