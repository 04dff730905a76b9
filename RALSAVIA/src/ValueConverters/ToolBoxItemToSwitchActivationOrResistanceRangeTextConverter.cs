/*
 * Produces a localized label for a toolbox item: its range text when BicItem is a resistance input
 * pin, otherwise the switch activation text of an input item, both looked up by key through
 * Utils.GetText. Anything else gives an empty string.
 */
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixrano.RALSAVIA.Application.ValueConverters
{
    public class ToolBoxItemToSwitchActivationOrResistanceRangeTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ToolBoxItem toolBoxItem)
            {
                // Checked first, so a resistance pin with a known range returns its range text and
                // never reaches the activation check; an unmatched range falls through to it.
                if (toolBoxItem.BicItem is Obvavia.LanguageModel.Inputs.IResistanceInputPin resistanceInput)
                {
                    switch (resistanceInput.ResistanceRange)
                    {
                        case Obvavia.LanguageModel.Inputs.ResistanceRange.Low:
                            return Utils.GetText("LowRangeText");
                        case Obvavia.LanguageModel.Inputs.ResistanceRange.High:
                            return Utils.GetText("HighRangeText");
                    }
                }
            }

            // Reads SwitchActivation from the input item itself rather than from BicItem; values
            // outside the two cases fall through to the empty string.
            if (value is ToolBoxItemInput inputItem)
            {
                switch (inputItem.SwitchActivation)
                {
                    case SwitchActivation.ActiveHigh:
                        return Utils.GetText("ActiveHighText");
                    case SwitchActivation.ActiveLow:
                        return Utils.GetText("ActiveLowText");
                }
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
