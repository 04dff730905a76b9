/*
 * Picks a status image for an input item passed as the first binding value. Digital input pins
 * show an active-high or active-low icon, with a grey variant when the project does not mark the
 * item as used. Resistance input pins show a low or high range icon when used and a single neutral
 * icon when not. The bitmap is begun before the checks and finished only when a URI was chosen, so
 * any other value, item or enum member yields null; converting back returns null.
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
    public class IsIoUsedOrChangedToHighLowImageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only values[0] is inspected; any further bound values only affect when the binding
            // calls Convert again.
            if (values == null || values.Length == 0)
                return null;

            BitmapImage image = new BitmapImage();
            image.BeginInit();

            if (values[0] is ToolBoxItemInput item)
            {
                if (item.BicItem is Obvavia.LanguageModel.Inputs.IDigitalInputPin digitalItem)
                {
                    // The used state comes from the project-wide status manager, not from the item
                    // itself.
                    var isUsed = Project.Instance.ToolBoxItemStatusManager.GetIfItemIsUsed(item);

                    if (isUsed)
                    {
                        switch (digitalItem.SwitchActivation)
                        {
                            case Obvavia.LanguageModel.Inputs.SwitchActivation.ActiveHigh:
                                image.UriSource = new Uri(@"./Resources/ActiveHigh.png", UriKind.Relative);
                                break;
                            case Obvavia.LanguageModel.Inputs.SwitchActivation.ActiveLow:
                                image.UriSource = new Uri(@"./Resources/ActiveLow.png", UriKind.Relative);
                                break;
                        }
                    }
                    else
                    {
                        switch (digitalItem.SwitchActivation)
                        {
                            case Obvavia.LanguageModel.Inputs.SwitchActivation.ActiveHigh:
                                image.UriSource = new Uri(@"./Resources/ActiveHighGrey.png", UriKind.Relative);
                                break;
                            case Obvavia.LanguageModel.Inputs.SwitchActivation.ActiveLow:
                                image.UriSource = new Uri(@"./Resources/ActiveLowGrey.png", UriKind.Relative);
                                break;
                        }
                    }
                }

                // Checked independently of the digital case, so if BicItem matched both
                // interfaces, the resistance image chosen here would replace the digital one.
                if (item.BicItem is Obvavia.LanguageModel.Inputs.IResistanceInputPin res)
                {
                    bool isUsed = Project.Instance.ToolBoxItemStatusManager.GetIfItemIsUsed(item);

                    if (isUsed)
                    {
                        switch (res.ResistanceRange)
                        {
                            case Obvavia.LanguageModel.Inputs.ResistanceRange.Low:
                                image.UriSource = new Uri(@"./Resources/resistance_low_range_v2.png", UriKind.Relative);
                                break;
                            case Obvavia.LanguageModel.Inputs.ResistanceRange.High:
                                image.UriSource = new Uri(@"./Resources/resistance_high_range_v2.png", UriKind.Relative);
                                break;
                        }
                    }
                    else
                    {
                        // Unused resistance inputs get one neutral image whatever their range.
                        image.UriSource = new Uri(@"./Resources/resistance_range_v2.png", UriKind.Relative);
                    }
                }
            }

            // EndInit is skipped when no URI was chosen, since a BitmapImage cannot finish
            // initializing without a source; returning null leaves the target without an image.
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
