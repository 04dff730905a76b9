/*
 * Edits the value of an input item on the schema. It shows the item's unit and value in the item's
 * template and filters keystrokes so the box only holds a number that fits. On each key release it
 * converts the typed number into the connector's unit and stores it as the item's value. After
 * every change the item raises its update notification, and the value is copied to every other
 * input with the same ID, on the same canvas and inside or around function objects. Clearing the
 * box sets the value to zero through the same path.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Ralsavia.Model;
using Ralsavia.Model.Design;
using Ralsavia.Model.Simulation.Algorithms;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.Units;
using Ixrano.Units.Interface;
using System;
using System.Globalization;
using Ralsavia.Model.Schematics.Design;
using Ixrano.RALSAVIA.Serialize;
using Ixrano.RALSAVIA.Infrastructure.Resource.PhysicalQuantity;

namespace Ixrano.RALSAVIA.Logic;

public partial class SignalSettings
{
    /// <summary>
    /// Setting Item through the CLR property also refreshes the unit and value texts; writing the
    /// dependency property directly skips that.
    /// </summary>
    public static readonly DependencyProperty ItemProperty =
        DependencyProperty.Register("Item", typeof(UIInput), typeof(SignalSettings), new UIPropertyMetadata(null));

    /// <summary>
    /// Template parts of the item, found by name; either may be null when the template lacks them,
    /// so every use is guarded.
    /// </summary>
    private TextBlock _unitTextBlock;
    private TextBlock _valueTextBlock;

    public SignalSettings(Project project, DesignerCanvas parent, UIInput item)
    {
        InitializeComponent();
        DataContext = this;
        ParentCanvas = parent;
        Item = item;
        Project = project;
        // A high Z-index keeps the editor drawn above the other canvas children.
        Panel.SetZIndex(this, 10000);
    }

    public Project Project { get; }
    public DesignerCanvas ParentCanvas { get; }

    public UIInput Item
    {
        get => (UIInput) GetValue(ItemProperty);
        set
        {
            SetValue(ItemProperty, value);

            InitializeSettings();
        }
    }

    /// <summary>
    /// Does nothing until an item is set. For input/output items it subscribes to their reset event
    /// so the box is cleared when that event fires. The first output connector's unit presentation
    /// becomes the unit label.
    /// </summary>
    private void InitializeSettings()
    {
        if (Item == null)
        {
            return;
        }

        if (Item is UIInputOutput inputOutput)
        {
            inputOutput.ResetInputValue += ResetInputValue;
        }

        _unitTextBlock = Item.Template.FindName("InputUnitText", Item) as TextBlock;
        _valueTextBlock = Item.Template.FindName("InputValueText", Item) as TextBlock;

        if (Item.OutputConnectors[0].Unit != null && _unitTextBlock is not null)
        {
            _unitTextBlock.Text = Item.OutputConnectors[0].NamePresentation;
        }
        
        if (_valueTextBlock is not null)
        {
            _valueTextBlock.Text = Item.Value;
        }
    }

    /// <summary>
    /// Method for updating the window input signal Value parameter.
    /// </summary>
    public void UpdateSignalValue(object sender, KeyEventArgs e)
    {
        // Only input item kinds accept typed values; key releases on other item types are ignored.
        if (Item.Type is ItemType.DIGITAL_INPUT or ItemType.ANALOG_INPUT or ItemType.VALUE_INPUT)
        {
            // Try and get what the user has entered.
            var inputString = SignalValueTextBox.Text.Trim();

            // if the enter text field is not empty, update!
            if (!string.IsNullOrEmpty(inputString))
            {
                // Update the Value of uiItem.
                _valueTextBlock = Item.Template.FindName("InputValueText", Item) as TextBlock;
                if (Item != null && _valueTextBlock != null)
                {
                    _valueTextBlock.Text = inputString;
                }

                // Hack for displayed value in Simulation schema
                // Intent: Ugly number of decimals and millimeters in the beginning of simulation does not look good.

                // First check if we can convert value to decimal, otherwise exit.
                if (TryParseDecimal(inputString, out var preliminaryDecimalValue))
                {
                    // The number is cut to three decimals, read in the connector's presentation
                    // unit (or the default unit when there is none), converted to the default unit
                    // and cast to an integer. For example, 12.3456 becomes the fraction
                    // 12345/1000, so digits past the third decimal are dropped before the
                    // conversion.
                    try
                    {

                        // Set the unit to the connector default unit or the (dimensionless) unit if there is no unit.
                        var defaultUnit = Item.OutputConnectors[0].Unit ?? UnitManager.UnitSystem.Dimensionless;

                        // Compile Measure
                        var measure = new Measure(Item.OutputConnectors[0].PresentationUnit ?? defaultUnit, new Fraction((int)(1000 * preliminaryDecimalValue), 1000));

                        // The Analog value (1 = 0,001)
                        var analogValue = (int)measure[defaultUnit];

                        // Stuff it into the Item Value.
                        Item.Value = analogValue.ToString();
                    }
                    catch (OverflowException exception)
                    {
                        // Reached when the number times 1000 does not fit in an int, which the
                        // Fraction construction needs; the value becomes the text "NaN" instead.
                        Item.Value = "NaN";
                    }
                }

                // Notify listeners that the signalvalue parameter has changed.
                Item.RaiseItemUpdated();

                // go find the siblings on the schema and update signal value of siblings too.
                SyncSiblings(Item);
            }
        }
    }

    /// <summary>
    /// Marking mouse moves as handled stops them from bubbling from the editor to the item and
    /// canvas beneath.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        e.Handled = true;
    }

    /// <summary>
    /// Rejects a keystroke when the text it would produce is not a number, or would overflow the
    /// later times-1000 int conversion.
    /// </summary>
    private void ValidateText(object sender, TextCompositionEventArgs e)
    {
        // Extract the textbox and get what she really contains.
        if (sender is not TextBox senderTextBox)
        {
            return;
        }

        // Predicts the resulting text: the typed text replaces the selection, or is inserted at the
        // caret when nothing is selected. For example, "12" with the caret at the end
        // plus a typed "a" gives "12a", which fails to parse and is rejected.
        var currentTextBoxContent = senderTextBox.Text
            .Remove(senderTextBox.SelectionStart, senderTextBox.SelectionLength)
            .Insert(senderTextBox.SelectionStart, e.Text);
        if (senderTextBox.Text.Length > 0)
        {
            if (senderTextBox.SelectionLength.Equals(senderTextBox.Text.Length))
            {
                currentTextBoxContent = e.Text;
            }
        }

        // Let the method do the magic
        var parseSuccess = TryParseDecimal(currentTextBoxContent, out var preliminaryDecimalValue);


        // This is added because too long numbers would throw uncatched exctpetions later on.
        try
        {
            // Use temporary variable with out parameter only
            _ = (int)(preliminaryDecimalValue * 1000);
        }
        catch (OverflowException mXception)
        {
            // A number beyond int range after scaling by 1000, such as 3000000 (3000000000 >
            // 2147483647), throws here. The keystroke is swallowed so the stored value can always
            // be built.
            e.Handled = true;
            return;
        }

        e.Handled = !parseSuccess;
    }



    /// <summary>
    /// Parses with the current culture's separators. An empty string or a lone minus sign counts as
    /// 0, so the user can clear the box or start typing a negative number without the keystroke
    /// being rejected.
    /// </summary>
    private static bool TryParseDecimal(string input, out decimal value)
    {
        var numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;

        var parseSuccess = decimal.TryParse(input, NumberStyles.Number, numberFormatInfo, out value);
        if (!parseSuccess)
        {
            if (string.IsNullOrEmpty(input) || input == "-")
            {
                value = 0;
                parseSuccess = true;
            }
        }

        return parseSuccess;
    }

    /// <summary>
    /// Handler for the item's reset event; only the text box is cleared, and the item's value is
    /// left unchanged.
    /// </summary>
    private void ResetInputValue(object? sender, EventArgs e)
    {
        if (Item != null)
        {
            SignalValueTextBox.Text = string.Empty;
        }
    }

    /// <summary>
    /// Sync value to other instances on schemapresenter and virtual front panel
    /// SignalSettings/(UIInput) using this ID.
    /// </summary>
    private void SyncSiblings(UIInput Item)
    {
        // Define the Items that should recive the new value.
        if (Item.Parent is DesignerCanvas parentCanvas)
        {
            // Inside a function object's own canvas, siblings are searched on that canvas and on
            // the canvas holding the function object. Nothing is synced if either canvas has no
            // inputs. Values are copied as they are, without unit conversion.
            if (parentCanvas is FunctionObjectDesignerCanvas)
            {
                // Check if we handling a OBJECT and then only care from the underlying FUNCTION canvas.
                if ((parentCanvas.Parent as UIFunctionObject)?.GetParentCanvas() is not {} functionCanvas) return;

                var parentUiItemsList = parentCanvas.Children.OfType<UIInput>().ToList();
                var childUiItemsList = functionCanvas.Children.OfType<UIInput>().ToList();

                if (parentUiItemsList.Count == 0 || childUiItemsList.Count == 0) return;

                var uiItemsList = parentUiItemsList.Concat(childUiItemsList).ToList();

                if (uiItemsList.Count == 0)
                {
                    return;
                }

                // Matching is by ID, and the edited item itself is skipped. A sibling is updated
                // only when its template holds a PART_SignalSettings content control whose first
                // visual child presents another SignalSettings.
                foreach (var item in uiItemsList.Where(i => i.ID.Equals(Item.ID)))
                {
                    if (!item.Equals(Item))
                    {
                        if (item.Template.FindName("PART_SignalSettings",
                                item) is ContentControl signalSettingsElement)
                        {
                            if (VisualTreeHelper.GetChild(signalSettingsElement, 0) is
                                ContentPresenter signalSettingsPresenter)
                            {
                                if (signalSettingsPresenter.Content is SignalSettings content)
                                {
                                    content.SignalValueTextBox.Text = SignalValueTextBox.Text;
                                    item.Value = Item.Value;
                                    item.RaiseItemUpdated();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // On a plain canvas, every input with the same ID gets the text copied and its
                // value converted into its own connector's unit through ConvertValue.
                foreach (var item in ParentCanvas.GetAllUIItems().OfType<UIInput>().Where(x => x.ID.Equals(Item.ID)))
                {
                    if (!item.Equals(Item))
                    {
                        if (item.Template.FindName("PART_SignalSettings",
                                item) is ContentControl signalSettingsElement)
                        {
                            if (VisualTreeHelper.GetChild(signalSettingsElement, 0) is
                                ContentPresenter signalSettingsPresenter)
                            {
                                if (signalSettingsPresenter.Content is SignalSettings content)
                                {
                                    content.SignalValueTextBox.Text = SignalValueTextBox.Text;
                                    item.Value = ConvertValue(Item, item);
                                    item.RaiseItemUpdated();
                                }
                            }
                        }
                    }
                }

                // Inputs with the same ID inside every function object on this canvas also
                // receive the text and the unconverted value.
                if (parentCanvas.Children.OfType<UIFunctionObject>().Any())
                {
                    foreach (var functionObject in parentCanvas.Children.OfType<UIFunctionObject>())
                    {
                        foreach (var fItem in functionObject.DesignerCanvas.Children.OfType<UIInput>().Where(i => i.ID.Equals(Item.ID)))
                        {
                            if (fItem.Template.FindName("PART_SignalSettings", fItem) is ContentControl eSignalSettingsElement)
                            {
                                if (VisualTreeHelper.GetChild(eSignalSettingsElement, 0) is
                                    ContentPresenter eSignalSettingsPresenter)
                                {
                                    if (eSignalSettingsPresenter.Content is SignalSettings eContent)
                                    {
                                        eContent.SignalValueTextBox.Text = SignalValueTextBox.Text;
                                        fItem.Value = Item.Value;
                                        fItem.RaiseItemUpdated();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the source connector's presentation state in the target connector's unit and formats
    /// it with up to three decimals, so 1.23456 gives "1.235" and 2.0 gives "2".
    /// </summary>
    private string ConvertValue(UIInput fromInput, UIInput toInput)
    {
        return fromInput.OutputConnectors[0].AnalogPresentationState[toInput.OutputConnectors[0].Unit].Value
            .ToDecimal().ToString("0.###");
    }

    /// <summary>
    /// UpdateSignalValue skips an empty box on key release, so this handler sets the value to 0,
    /// notifies listeners and syncs the siblings.
    /// </summary>
    private void SignalValueTextBoxOnPreviewKeyUp(object sender, KeyEventArgs e)
    {
        if (string.IsNullOrEmpty(SignalValueTextBox.Text))
        {
            Item.Value = 0.ToString();
            Item.RaiseItemUpdated();
            SyncSiblings(Item);
        }
    }
}
