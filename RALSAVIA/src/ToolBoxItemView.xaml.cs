/*
 * Code-behind for one toolbox entry. On load it takes its ToolBoxItem from the DataContext, hides
 * the reset-name option for internal get/set signals, and picks a tooltip from the kind of signal
 * configuration. Renaming works in place: each mouse down records the ContentPresenter and its
 * TextBlock from the clicked StackPanel, the rename menu swaps that TextBlock for a TextBox, and
 * Return, Escape or focus loss then commit or cancel and put the TextBlock back. _isEditing blocks
 * re-capture and mouse handling while an edit is open. Other handlers add an item to the current
 * canvas on double-click, navigate to a scheme, or remove an internal variable that is not in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;

using System.Windows.Controls;

using Obvavia.LanguageModel.Inputs;
using ResistanceRange = Obvavia.LanguageModel.Inputs.ResistanceRange;
using Ixrano.RALSAVIA.Application.DragDrop;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.HelpClasses;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.RALSAVIA.PresentationFramework;

namespace Ixrano.RALSAVIA.Application
{
    /// <summary>
    /// Interaction logic for ToolBoxItemView.xaml
    /// </summary>
    [TemplatePart(Name = "ToolboxItemHighLowResistanceImage", Type = typeof(Image))]
    public partial class ToolBoxItemView
    {
        /// <summary>
        /// Presenter whose Content swaps between the TextBlock and the edit TextBox. It is set by
        /// SaveToolBoxIo and stays null until the first mouse down.
        /// </summary>
        ContentPresenter _ioPresenter;

        /// <summary>
        /// The TextBlock shown before editing, kept so Escape or a commit can put it back. Its Tag
        /// is expected to carry the ToolBoxItem.
        /// </summary>
        TextBlock _previousIoPresentationTextBlock;

        /// <summary>
        /// True from EditToolBoxIo until Escape or a commit. While set, mouse downs are swallowed
        /// and presenter capture is frozen.
        /// </summary>
        bool _isEditing;

        public ToolBoxItemView()
        {
            InitializeComponent();
            // Setup waits for Loaded, where the DataContext is read into ToolBoxItem.
            Loaded += ToolBoxItemViewLoaded;
        }

        void ToolBoxItemViewLoaded(object sender, RoutedEventArgs e)
        {
            // Soft cast: if the DataContext is not a ToolBoxItem, the next line throws a
            // NullReferenceException.
            ToolBoxItem = DataContext as ToolBoxItem;

            if (ToolBoxItem.ItemType == ItemType.INTERNAL_GET_SIGNAL || ToolBoxItem.ItemType == ItemType.INTERNAL_SET_SIGNAL)
            {
                ContextMenuResetStateNameOption.Visibility = Visibility.Collapsed;
            }

            if (ToolBoxItem.ItemType == ItemType.DIGITAL_SOFTWARE_INPUT ||
                ToolBoxItem.ItemType == ItemType.DIGITAL_SOFTWARE_OUTPUT ||
                ToolBoxItem.ItemType == ItemType.VALUE_SOFTWARE_INPUT ||
                ToolBoxItem.ItemType == ItemType.VALUE_SOFTWARE_OUTPUT)
            {
                // Only the four software input/output types get a configuration tooltip. Any other
                // configuration type leaves the tooltip unchanged.
                var sc = Project.Instance.SignalConfigurationManager.GetSignalConfigurationFromToolboxItem(ToolBoxItem);

                if (sc is Ixrano.SignalConfiguration.InputCanSignalConfiguration)
                {
                    ToolBoxItemImage.ToolTip = UIResources.Get<string>("RALSAVIA", "ExternalSignalConfigurationInputToolTip");
                }
                else if (sc is Ixrano.SignalConfiguration.OutputCanSignalConfiguration)
                {
                    ToolBoxItemImage.ToolTip = UIResources.Get<string>("RALSAVIA", "ExternalSignalConfigurationOutputToolTip");
                }
                else if (sc is Ixrano.SignalConfiguration.InputConnectedSignalConfiguration)
                {
                    ToolBoxItemImage.ToolTip = UIResources.Get<string>("RALSAVIA", "ConnectedSignalConfigurationInputToolTip");
                }
                else if (sc is Ixrano.SignalConfiguration.OutputConnectedSignalConfiguration)
                {
                    ToolBoxItemImage.ToolTip = UIResources.Get<string>("RALSAVIA", "ConnectedSignalConfigurationOutputToolTip");
                }
            }
        }

        /// <summary>
        /// Returns early before the template is applied. The image is only changed for items whose
        /// BicItem implements IResistanceInputPin, and only for the Low and High ranges; any other
        /// range keeps the current image.
        /// </summary>
        void UpdateResistanceRangeImage()
        {
            if (Template == null)
                return;

            var image = Template.FindName("ToolboxItemHighLowResistanceImage", this) as Image;

            var resistanceItem = ToolBoxItem.BicItem as IResistanceInputPin;

            if (image != null && resistanceItem != null)
            {
                var resRange = resistanceItem.ResistanceRange;

                switch (resRange)
                {
                    case ResistanceRange.Low:
                        // A temporary image is built only so its Source can be copied into the
                        // template part.
                        var imageLow = Utility.CreateImage("pack://application:,,,/RALSAVIA.Logic;component/Resources/resistance_low_range_v2.png");
                        image.Source = imageLow.Source;
                        break;
                    case ResistanceRange.High:
                        var imageHigh = Utility.CreateImage("pack://application:,,,/RALSAVIA.Logic;component/Resources/resistance_high_range_v2.png");
                        image.Source = imageHigh.Source;
                        break;
                }
            }
        }

        public ToolBoxItem ToolBoxItem { get; private set; }

        /// <summary>
        /// Resets the item bound to the recorded presenter's TextBlock. It does nothing before any
        /// mouse down has been recorded, or while the presenter holds the edit TextBox.
        /// </summary>
        void ResetNameMenuItemClick(object sender, RoutedEventArgs e)
        {
            if (_ioPresenter != null)
            {
                if (_ioPresenter.Content != null)
                {
                    if (_ioPresenter.Content is TextBlock)
                    {
                        var tb = _ioPresenter.Content as TextBlock;
                        if (tb.DataContext is ToolBoxItem)
                        {
                            ((ToolBoxItem)tb.DataContext).Reset();

                        }
                    }
                }

            }
        }

        void ChangeNameMenuItemClick(object sender, RoutedEventArgs e)
        {
            EditToolBoxIo();
        }

        void NavigateToScheme(object functionName)
        {
            Utils.ChangeScheme(functionName as string);
        }

        void NavigateToFunctionMenuItemClick(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the clicked submenu entry, whose DataContext names the target
            // scheme.
            var source = e.OriginalSource as MenuItem;
            if (source != null && source.DataContext is SchemeInformation)
            {
                var targetScheme = (source.DataContext as SchemeInformation).SchemeName;
                NavigateToScheme(targetScheme);
            }
        }

        void RemoveVariableClick(object sender, RoutedEventArgs e)
        {
            InternalVariableManager variableManager = Project.Instance.InternalVariableManager;
            // The cast throws InvalidCastException unless BicItem implements
            // IInternalVariableGetSet.
            var internalVariable = ((Obvavia.LanguageModel.IInternalVariableGetSet)ToolBoxItem.BicItem).InternalVariable;

            List<ToolBoxItem> toolBoxItemsFromVariable = variableManager.GetToolBoxItemsFromInternalVariable(internalVariable);
            // Finds the other toolbox item bound to the same internal variable, that is, the
            // matching get or set counterpart of this one.
            ToolBoxItem internalGetOrSetSignal = toolBoxItemsFromVariable.Find(x => !ReferenceEquals(x, ToolBoxItem));

            //Check for any signal occurrences
            List<UIItem> allInternalVariableUIItems = new List<UIItem>();

            // Collects every internal get/set UI item placed on the canvas of every scheme, not
            // just the current one.
            foreach (Logic.SchemeAndStatus sas in Project.Instance.SchemesAndStatuses)
            {
                allInternalVariableUIItems.AddRange(from item in sas.DesignerCanvas.Children.OfType<UIItem>()
                                                    where item.Type.Equals(ItemType.INTERNAL_GET_SIGNAL) || item.Type.Equals(ItemType.INTERNAL_SET_SIGNAL)
                                                    select item);
            }

            // If this item or its counterpart is placed anywhere, the user is warned and the
            // variable is kept. It is removed only when neither is in use.
            if (allInternalVariableUIItems.Any(x => (x.ToolBoxItem == internalGetOrSetSignal)) || allInternalVariableUIItems.Any(x => (x.ToolBoxItem == ToolBoxItem)))
            {
                ExtendedMessageBox.SafeShow(Utils.GetText("VariableUsedMessageText"), Utils.GetText("VariableUsedMessageLabel"), ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Warning);
            }
            else
            {
                Project.Instance.InternalVariableManager.RemoveInternalVariable(ToolBoxItem);
            }
        }

        /// <summary>
        /// While editing, the event is marked handled and nothing is captured, so clicks inside the
        /// TextBox cannot swap the presenter being edited.
        /// </summary>
        void StackPanelMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (_isEditing)
            {
                e.Handled = true;
                return;
            }

            // Recorded on every mouse down, so the context menu handlers act on the entry the user
            // last pressed.
            SaveToolBoxIo(sender as StackPanel);
            // A double left-click adds the ToolBoxItem stored in the TextBlock's Tag to the
            // current canvas, if there is one.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && e.ClickCount >= 2)
            {
                if (_previousIoPresentationTextBlock != null)
                {
                    var toolBoxItem = _previousIoPresentationTextBlock.Tag as ToolBoxItem;

                    if (toolBoxItem == null)
                        return;

                    if (Project.Instance.CurrentCanvas != null)
                    {
                        Project.Instance.CurrentCanvas.AddItem(toolBoxItem);
                    }
                }
            }
        }

        void SaveToolBoxIo(StackPanel st)
        {
            if (_isEditing)
                return;

            if (st != null)
            {
                // If there are several ContentPresenter children, the last one wins. The TextBlock
                // is updated only when that presenter shows a TextBlock; otherwise the previous
                // one is kept.
                foreach (var ui in st.Children)
                {
                    if ((ui as ContentPresenter) != null)
                    {
                        _ioPresenter = (ContentPresenter)ui;
                        if (_ioPresenter.Content is TextBlock)
                        {
                            _previousIoPresentationTextBlock = _ioPresenter.Content as TextBlock;
                        }
                    }
                }
            }
        }

        void EditToolBoxIo()
        {
            // Set before the null check, so mouse downs are blocked from here on.
            _isEditing = true;
            if (_ioPresenter != null && _previousIoPresentationTextBlock != null)
            {
                var tb = new TextBox
                {
                    Text = _previousIoPresentationTextBlock.Text,
                    TextWrapping = TextWrapping.Wrap
                };

                // Re-assigns the Tag through an `as` cast, so a Tag that is not a ToolBoxItem
                // becomes null and the commit later skips the rename logic.
                _previousIoPresentationTextBlock.Tag = _previousIoPresentationTextBlock.Tag as ToolBoxItem;
                _ioPresenter.Content = tb;
                // Pre-selects the old name and gives the TextBox both logical and keyboard focus,
                // so typing replaces the name at once.
                tb.SelectAll();
                System.Windows.Input.FocusManager.SetFocusedElement(this, tb);
                System.Windows.Input.Keyboard.Focus(tb);
                InititializeNameChange(tb);
            }
        }

        void InititializeNameChange(TextBox tb)
        {
            // Dragging is turned off during the edit so mouse gestures inside the TextBox do not
            // start a drag. TearDownNameChange turns it back on.
            DragDropHelper.SetIsDragSource(this, false);
            tb.LostKeyboardFocus += TbLostKeyboardFocus;
            tb.KeyDown += TbKeyDown;
            tb.Loaded += TbLoaded;
        }

        /// <summary>
        /// Detaches the three handlers added by InititializeNameChange and re-enables dragging. It
        /// is called on both commit and Escape before the TextBox is dropped.
        /// </summary>
        void TearDownNameChange(TextBox tb)
        {
            tb.LostKeyboardFocus -= TbLostKeyboardFocus;
            tb.KeyDown -= TbKeyDown;
            tb.Loaded -= TbLoaded;
            DragDropHelper.SetIsDragSource(this, true);
        }

        void TbKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                // Marks Escape as handled so it does not bubble further, then cancels the edit
                // like any other Escape.
                e.Handled = true;
            }
            HandleKeyDown(e.Key);
        }

        void HandleKeyDown(System.Windows.Input.Key key)
        {
            switch (key)
            {
                case System.Windows.Input.Key.Escape:
                    // Cancel path: the typed text is discarded and the original TextBlock is put
                    // back unchanged.
                    if (_ioPresenter != null)
                    {
                        var editBox = _ioPresenter.Content as TextBox;
                        if (editBox != null)
                            TearDownNameChange(editBox);
                        _ioPresenter.Content = _previousIoPresentationTextBlock;
                    }
                    _isEditing = false;
                    break;
                case System.Windows.Input.Key.Return:
                    // Commits only while the presenter still shows a TextBox, so a Return after
                    // the edit has ended does nothing.
                    if (_ioPresenter.Content is TextBox)
                    {
                        CommitNameChange();
                    }
                    break;
            }
        }

        void CommitNameChange()
        {
            var tb = _ioPresenter.Content as TextBox;

            if (tb != null)
            {
                // Handlers are detached before the TextBox leaves the presenter, so its focus loss
                // cannot trigger a second commit.
                TearDownNameChange(tb);
                _previousIoPresentationTextBlock.Text = tb.Text;
                _ioPresenter.Content = _previousIoPresentationTextBlock;
                _isEditing = false;

                var toolboxItem = _previousIoPresentationTextBlock.Tag as ToolBoxItem;
                if (toolboxItem != null)
                {
                    // Internal get and set items share one internal variable, so the rename goes
                    // through the database and is applied to every toolbox item bound to that
                    // variable.
                    if (toolboxItem.ItemType == ItemType.INTERNAL_GET_SIGNAL || toolboxItem.ItemType == ItemType.INTERNAL_SET_SIGNAL)
                    {
                        var internalVariable = ((Obvavia.LanguageModel.IInternalVariableGetSet)toolboxItem.BicItem).InternalVariable;

                        // An unchanged name skips the database update entirely.
                        if (internalVariable.PresentationName != tb.Text)
                        {
                            InternalVariableManager variableManager = Project.Instance.InternalVariableManager;

                            // May return an altered name when the typed one is already taken; for
                            // example, typing an existing name gives a different checkedString.
                            var checkedString = Project.Instance.LanguageManager.Database.CreateUniqueVersionOfPresentationName(internalVariable, tb.Text);
                            var newIntVar = Project.Instance.LanguageManager.Database.UpdateInternalVariablePresentationName(internalVariable, checkedString);

                            foreach (ToolBoxItem variableToolBoxItem in variableManager.GetToolBoxItemsFromInternalVariable(newIntVar))
                            {
                                // When the name was altered, OriginalPresentationText keeps what
                                // the user typed; otherwise it takes the stored name.
                                // UserDefinedName always gets the stored, unique name.
                                if (tb.Text != checkedString)
                                {
                                    variableToolBoxItem.OriginalPresentationText = tb.Text;
                                }
                                else
                                {
                                    variableToolBoxItem.OriginalPresentationText = newIntVar.PresentationName;
                                }

                                variableToolBoxItem.UserDefinedName = newIntVar.PresentationName;
                            }
                        }
                    }
                    else
                    {
                        // Other item types take the typed text directly, with no uniqueness check.
                        toolboxItem.UserDefinedName = tb.Text;
                    }
                }

                // Set on every commit of a TextBox, even when the text was left unchanged.
                Project.Instance.HasUnsavedChanges = true;
            }

            // Focus the main window to exit TextBox edit mode
            RalsaviaManager.Instance.UserControl.Focus();
        }

        /// <summary>
        /// Focus is set again once the TextBox is loaded, because it may not yet have been in the
        /// visual tree when EditToolBoxIo focused it.
        /// </summary>
        void TbLoaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Input.FocusManager.SetFocusedElement(this, (TextBox)sender);
            System.Windows.Input.Keyboard.Focus((TextBox)sender);
        }

        void TbLostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // Losing focus while the left button is pressed, such as a click elsewhere, commits
            // the edit. Any other focus loss is cancelled by pulling focus back to the TextBox.
            if (System.Windows.Input.Mouse.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                HandleKeyDown(System.Windows.Input.Key.Return);
            }
            else
            {
                e.Handled = true;
                System.Windows.Input.Keyboard.Focus((TextBox)sender);
            }
        }
    }
}
