/*
 * Edits a constant block's whole-number value and its unit. Setting Item fills the quantity list.
 * When the panel becomes visible, a Render-priority callback copies the block's stored value and
 * unit into the text box and both combo boxes. Picking a quantity rebuilds the unit list, picking
 * a unit writes it to the block's analog state, and each key in the value box parses an integer
 * into that state. Every such change ends in OnValueChanged, and the two search-text fields hold
 * typed text that filters the combo box views.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.Units;
using Ixrano.Units.Interface;

namespace Ixrano.RALSAVIA.Logic;

/// <summary>
///     Interaction logic for ConstantSettings.xaml
/// </summary>
[TemplatePart(Name = "SettingsArea", Type = typeof(Border))]
public partial class ConstantSettings
{
    /// <summary>
    /// Tunnelling event raised by TriggerInvalidInput, so handlers on ancestors run first, from the
    /// root down to this control.
    /// </summary>
    public static readonly RoutedEvent InvalidInputEvent = EventManager.RegisterRoutedEvent("InvalidInput",
        RoutingStrategy.Tunnel, typeof(RoutedEventHandler), typeof(ConstantSettings));

    /// <summary>
    /// Has no property-changed callback, so InitializeSettings runs only when the CLR setter below
    /// is used, not when SetValue or a binding writes the value.
    /// </summary>
    public static readonly DependencyProperty ItemProperty = DependencyProperty.Register(
        "Item",
        typeof(UIConstant),
        typeof(ConstantSettings),
        new UIPropertyMetadata(null)
    );

    /// <summary>
    /// Maps each quantity to its display name, ordered by that name; as ItemsSource,
    /// DisplayMemberPath Value shows the name and SelectedValuePath Key yields the quantity.
    /// </summary>
    private Dictionary<PhysicalQuantity, string> _constantQuantitiesDictionary;
    /// <summary>
    /// Rebuilt on every PopulateUnitlist call for the currently chosen quantity.
    /// </summary>
    private Dictionary<Unit, string> _constantUnitsDictionary;

    /// <summary>
    /// Set when ValidateText has already shown the hint, so the preview key-up check does not clear
    /// the box and raise the hint a second time.
    /// </summary>
    private bool _errorHandled;

    /// <summary>
    /// Lower-cased text read by QuantityFilter and UnitFilter; when it is empty, every entry is
    /// shown.
    /// </summary>
    private string _quantitySearchText = "";
    private ToggleButton _toggleButton;
    private string _unitSearchText = "";

    public ConstantSettings(Project project, DesignerCanvas parent, UIConstant item)
    {
        InitializeComponent();
        DataContext = this;
        ParentCanvas = parent;
        Item = item;
        Project = project;

        // A very high z-index keeps the panel above the other children of the canvas.
        Panel.SetZIndex(this, 10000000);
        IsVisibleChanged += ConstantSettings_IsVisibleChanged;
    }

    public Project Project { get; }

    public DesignerCanvas ParentCanvas { get; }

    public UIConstant Item
    {
        get => (UIConstant)GetValue(ItemProperty);
        set
        {
            SetValue(ItemProperty, value);
            InitializeSettings();
        }
    }

    public event RoutedEventHandler InvalidInput
    {
        add => AddHandler(InvalidInputEvent, value);
        remove => RemoveHandler(InvalidInputEvent, value);
    }

    /// <summary>
    /// With a null Item nothing is built; ToDictionary throws if StandardQuantities holds the same
    /// quantity twice, and an empty result leaves the old ItemsSource in place.
    /// </summary>
    private void InitializeSettings()
    {
        if (Item is not null)
        {
            _constantQuantitiesDictionary = UnitManager.StandardQuantities
                .OrderBy(x => UnitManager.GetPresentationName(x))
                .ToDictionary(x => x, x => UnitManager.GetPresentationName(x));

            if (_constantQuantitiesDictionary.Count > 0)
            {
                ConstantQuantityComboBox.ItemsSource = _constantQuantitiesDictionary;
            }
        }
    }

    private void ConstantSettings_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        _toggleButton = Item.Template.FindName("PART_ShowSettingsButton", Item) as ToggleButton;
        if (_toggleButton is not null && _toggleButton.IsChecked == true)
        {
            Item.SettingsVisible = true;
        }
        else
        {
            Item.SettingsVisible = false;
        }

        // Replaces the constant image with the value as text, formatted with the invariant culture
        // so that 1.5 shows as "1.5" and not "1,5".
        if (Item.ShowConstantImage && Item is not null)
        {
            Item.ValuePresentation = Item.InternalState.PresentationValue.ToString(CultureInfo.InvariantCulture);
            Item.ShowConstantImage = false;
        }

        if ((bool)e.NewValue)
        {
            // Queued at Render priority so the focus and selection work runs after the visibility
            // change has been processed, not inside it.
            Dispatcher.BeginInvoke(DispatcherPriority.Render, () =>
            {
                ConstantValueTextBox.Focus();

                ConstantValueTextBox.Text = Item.InternalState.State.ToString();

                if (Item.InternalState.Unit is not null)
                {
                    if (_constantQuantitiesDictionary.TryGetValue(Item.InternalState.Unit.PhysicalQuantity,
                            out var quantity))
                    {
                        ConstantQuantityComboBox.Text = quantity;
                        // Setting SelectedValue also raises
                        // ConstantQuantityComboBox_SelectionChanged, so this restore fills the
                        // unit list and calls OnValueChanged too.
                        ConstantQuantityComboBox.SelectedValue = Item.InternalState.Unit.PhysicalQuantity;
                    }

                    if (ConstantQuantityComboBox.SelectedValue is not null)
                    {
                        var phys = ConstantQuantityComboBox.SelectedValue as PhysicalQuantity;
                        PopulateUnitlist(phys);

                        ConstantUnitComboBox.SelectedValue = Item.InternalState.Unit ?? UnitManager.GetBaseUnit(phys);
                    }
                }

                // Selecting all lets the first keystroke replace the shown value.
                ConstantValueTextBox.SelectAll();

                if (Item.Template.FindName("PART_EditableTextBox", Item) is TextBox textBox)
                {
                    textBox.PreviewMouseDown += ComboBox_PreviewMouseDown;
                    textBox.PreviewMouseUp += ComboBox_MouseUp;
                }
            });
        }
    }

    public void SettingsBox_PreviewMouseDown(object sender, RoutedEventArgs e)
    {
        ConstantValueTextBox.SelectAll();
    }

    /// <summary>
    /// Return closes the panel through the toggle. The trimmed text is then parsed, for example "
    /// 42 " gives 42 and "" gives 0, while "-" or a number beyond int range leaves State unchanged.
    /// OnValueChanged runs for every key, including arrow keys.
    /// </summary>
    public void UpdateValue(object sender, KeyEventArgs e)
    {
        _toggleButton = Item.Template.FindName("PART_ShowSettingsButton", Item) as ToggleButton;
        if (e.Key == Key.Return && _toggleButton is not null)
        {
            _toggleButton.IsChecked = false;
        }

        if (Item.Type == ItemType.CONSTANT)
        {
            var text = ConstantValueTextBox.Text.Trim();

            if (int.TryParse(text, out var intTryParse))
            {
                Item.InternalState.State = intTryParse;
            }
            else if (string.IsNullOrEmpty(text))
            {
                Item.InternalState.State = 0;
            }
        }

        OnValueChanged();
    }

    /// <summary>
    /// Runs before typed text reaches the box. The pattern accepts digits with an optional leading
    /// minus. If the box is empty or fully selected, digits or a lone "-" pass. Otherwise the input
    /// replaces the selection and the result is checked: "12" plus "a" gives "12a", which shows
    /// the hint and is blocked, while "-" at position 0 gives "-12", which passes.
    /// </summary>
    private void ValidateText(object sender, TextCompositionEventArgs e)
    {
        var regex = new Regex("^-[0-9]+$|^[0-9]+$");
        var textBox = (TextBox)sender;
        if (textBox == null)
        {
            return;
        }

        if (textBox.Text.Length == 0 || textBox.SelectedText.Length == textBox.Text.Length)
        {
            if (regex.IsMatch(e.Text.Trim()) || e.Text.Equals("-"))
            {
                return;
            }
        }

        if (!regex.IsMatch(textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.Text.Trim())))
        {
            _errorHandled = true;
            TriggerInvalidInput();
        }

        e.Handled = !regex.IsMatch(textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.Text.Trim()));
    }

    /// <summary>
    /// Unchecking the item's settings toggle hides the panel, the same way Return does in
    /// UpdateValue.
    /// </summary>
    private void SubmitConstantSettingsButton_Click(object sender, RoutedEventArgs e)
    {
        _toggleButton = Item.Template.FindName("PART_ShowSettingsButton", Item) as ToggleButton;
        if (_toggleButton is not null)
        {
            _toggleButton.IsChecked = false;
        }
    }

    /// <summary>
    /// On a left press, the selection is cleared but the text is kept, so the name stays visible
    /// and is fully selected for typing a search. Clearing the selection fires the SelectionChanged
    /// handlers; with a null value they skip the unit updates but still call OnValueChanged.
    /// </summary>
    private void ComboBox_PreviewMouseDown(object sender, RoutedEventArgs e)
    {
        if (sender is ComboBox comboBox && Mouse.LeftButton == MouseButtonState.Pressed)
        {
            var text = comboBox.Text;

            comboBox.SelectedItem = null;
            comboBox.Text = text;

            (comboBox.Template.FindName("PART_EditableTextBox", comboBox) as TextBox)?.SelectAll();
        }
    }

    /// <summary>
    /// Does the same reset as the preview mouse-down, and marks the event handled so it bubbles no
    /// further.
    /// </summary>
    private void ComboBox_MouseUp(object sender, RoutedEventArgs e)
    {
        if (sender is ComboBox comboBox)
        {
            var text = comboBox.Text;

            comboBox.SelectedItem = null;
            comboBox.Text = text;

            (comboBox.Template.FindName("PART_EditableTextBox", comboBox) as TextBox)?.SelectAll();
        }

        e.Handled = true;
    }

    /// <summary>
    /// The order matters: the unit list is rebuilt first, and only then is the unit box selection
    /// copied into the state before notifying.
    /// </summary>
    private void ConstantQuantityComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var selectedQuantity = ConstantQuantityComboBox.SelectedValue as PhysicalQuantity;
        PopulateUnitlist(selectedQuantity);
        SetStateFromSelectedUnit();
        OnValueChanged();
    }

    private void ConstantUnitComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        SetStateFromSelectedUnit();
        OnValueChanged();
    }

    /// <summary>
    /// Only runs when the quantity box has a selection. The default unit is the base unit or the
    /// first unit, and for Percentage it is the project's percent unit when present. Units are
    /// listed by ascending Factor, duplicates are skipped, and an empty list keeps the old
    /// ItemsSource. If the stored unit belongs to another quantity, both the state and the unit box
    /// switch to the default unit; the Unit setter keeps the raw number, so 5 in a length unit
    /// becomes 5 in the new default unit.
    /// </summary>
    private void PopulateUnitlist(PhysicalQuantity selectedQuantity)
    {
        if (ConstantQuantityComboBox.SelectedValue is not null)
        {
            var units = Project.UnitSystem.GetUnits(selectedQuantity).ToList();
            var defaultUnit = UnitManager.GetBaseUnit(selectedQuantity) ?? units.FirstOrDefault();

            if (selectedQuantity.Name == "Percentage")
            {
                defaultUnit = units.FirstOrDefault(unit => unit == Project.Instance.UnitSystem.Percent) ??
                              units.FirstOrDefault();
            }

            _constantUnitsDictionary = new Dictionary<Unit, string>();
            foreach (var unit in units.OrderBy(x => x.Factor))
            {
                if (!_constantUnitsDictionary.ContainsKey(unit))
                {
                    _constantUnitsDictionary.Add(unit, UnitManager.GetPresentationName(unit));
                }
            }

            if (_constantUnitsDictionary.Count > 0)
            {
                ConstantUnitComboBox.ItemsSource = _constantUnitsDictionary;
            }

            if (Item.InternalState.Unit?.PhysicalQuantity != selectedQuantity)
            {
                ConstantUnitComboBox.SelectedValue = Item.InternalState.Unit = defaultUnit;
                OnValueChanged();
            }
        }
    }


    /// <summary>
    /// Marking MouseMove handled stops it from reaching ancestor handlers, such as the canvas,
    /// while the pointer is over the panel.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        e.Handled = true;
    }

    /// <summary>
    /// A null selection leaves the unit as it is. A selected value that is not a Unit becomes null,
    /// and the Unit setter then makes the state dimensionless.
    /// </summary>
    private void SetStateFromSelectedUnit()
    {
        if (Item is not null && ConstantUnitComboBox.SelectedValue is not null)
        {
            Item.InternalState.Unit = ConstantUnitComboBox.SelectedValue as Unit;
        }
    }

    /// <summary>
    /// Return is let through so it keeps the current choice. Any other key clears the selection and
    /// opens the drop-down so the filtered list shows while typing.
    /// </summary>
    private void ComboBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Return)
        {
            return;
        }

        if (sender is ComboBox comboBox)
        {
            comboBox.SelectedItem = null;
            comboBox.IsDropDownOpen = true;
        }
    }

    /// <summary>
    /// Assigning Filter refreshes the default view shared by every user of this ItemsSource, so the
    /// list narrows on each key release.
    /// </summary>
    private void ConstantQuantityComboBox_KeyUp(object sender, KeyEventArgs e)
    {
        _quantitySearchText = ConstantQuantityComboBox.Text.ToLowerInvariant();

        if (ConstantQuantityComboBox.ItemsSource is not null)
        {
            CollectionViewSource.GetDefaultView(ConstantQuantityComboBox.ItemsSource).Filter = QuantityFilter;
        }
    }

    private void ConstantUnitComboBox_KeyUp(object sender, KeyEventArgs e)
    {
        _unitSearchText = ConstantUnitComboBox.Text.ToLowerInvariant();
        if (ConstantUnitComboBox.ItemsSource is not null)
        {
            CollectionViewSource.GetDefaultView(ConstantUnitComboBox.ItemsSource).Filter = UnitFilter;
        }
    }

    /// <summary>
    /// The match is a case-insensitive substring test on the trimmed display name, so "ng" matches
    /// "Length".
    /// </summary>
    private bool QuantityFilter(object item)
    {
        if (string.IsNullOrEmpty(_quantitySearchText))
        {
            return true;
        }

        var keyValPair = (KeyValuePair<PhysicalQuantity, string>)item;
        return keyValPair.Value.Trim().ToLowerInvariant().Contains(_quantitySearchText);
    }

    private bool UnitFilter(object item)
    {
        if (string.IsNullOrEmpty(_unitSearchText))
        {
            return true;
        }

        var keyValPair = (KeyValuePair<Unit, string>)item;
        return keyValPair.Value.Trim().ToLowerInvariant().Contains(_unitSearchText);
    }

    /// <summary>
    /// The order is: mark the project unsaved, revalidate it, then ask the canvas to update this
    /// block.
    /// </summary>
    private void OnValueChanged()
    {
        Project.HasUnsavedChanges = true;
        Project.ValidateProject();
        ParentCanvas.SchemaChanged(Operation.Update, Item);
    }

    /// <summary>
    /// Catches text that reached the box without passing ValidateText, such as pasted text. A lone
    /// "-" is kept as a number still being typed. Any other mismatch clears the box, and because
    /// this preview handler runs before UpdateValue, the empty box then sets State to 0.
    /// </summary>
    private void ConstantValueTextBox_OnPreviewKeyUp(object sender, KeyEventArgs e)
    {
        var regex = new Regex("^-[0-9]+$|^[0-9]+$");
        var textBox = (TextBox)sender;
        if (textBox == null)
        {
            return;
        }

        var errorHandled = _errorHandled;
        _errorHandled = false;
        if (textBox.Text.Length > 0 && !regex.IsMatch(textBox.Text) && !errorHandled)
        {
            if (textBox.Text.Length == 1 && textBox.Text.Equals("-"))
            {
                return;
            }

            textBox.Text = string.Empty;
            TriggerInvalidInput();
            _errorHandled = false;
        }
    }

    /// <summary>
    /// Opens the hint tooltip 10 units to the right of the value box, then raises InvalidInput.
    /// </summary>
    private void TriggerInvalidInput()
    {
        ConstantValueErrorMessage.Opacity = 1;
        ConstantValueErrorMessage.IsOpen = true;
        ConstantValueErrorMessage.PlacementTarget = ConstantValueTextBox;
        ConstantValueErrorMessage.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
        ConstantValueErrorMessage.HorizontalOffset = 10;
        RaiseEvent(new RoutedEventArgs(InvalidInputEvent));
    }
}
