/*
 * Shows an analogue switch block whose inputs are labelled s, d and then 1, 2 and onward, and
 * which shows a settings panel in place of its icon while IsExpanded is true. Its data points are
 * a list of int kept only on the language item, so every read and write of DataPoints goes through
 * LanguageItem. Expanding raises a static event, builds the panel and blanks the input labels, and
 * collapsing restores both the icon and the labels. The second class shows a function object block
 * whose Image comes from its switch toolbox item when it has one.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Obvavia.Graph;
using Obvavia.LanguageModel.Operators;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.HelpClasses;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using SharpVectors.Converters;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace Ixrano.RALSAVIA.Logic.UIItems
{
    /// <inheritdoc cref="UIOperator" />
    public class UISwitch : UIOperator
    {
        #region STATIC READONLY FIELDS

        /// <summary>
        /// Static and writable, so every switch taken from the toolbox starts with one data point
        /// holding whatever this field contains at construction time, 0 unless it is changed.
        /// </summary>
        public static int FirstInputStartValue = 0;
        /// <summary>
        /// Defaults to false, so blocks start collapsed; every change runs
        /// IsExpandedChangedCallback.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty;

        #endregion STATIC READONLY FIELDS

        #region STATIC CTOR

        static UISwitch()
        {
            IsExpandedProperty = DependencyProperty.Register(
                nameof(IsExpanded), typeof(bool), typeof(UISwitch),
                new PropertyMetadata(false, IsExpandedChangedCallback));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(UISwitch),
                new FrameworkPropertyMetadata(typeof(UISwitch)));
        }

        #endregion STATIC CTOR



        #region STATIC EVENTS

        /// <summary>Occurs when the operator is expanded.</summary>
        public new static event ExpandedSwitchEventHandler Expanded;

        #endregion STATIC EVENTS

        #region CTOR
        /// <inheritdoc />
        /// <param name="type"> The type. </param>
        public UISwitch(ToolBoxItem type) : base(type)
        {
            Initialize();
            // A block taken from the toolbox gets a single data point seeded from
            // FirstInputStartValue.
            DataPoints = new System.Collections.Generic.List<int>() { FirstInputStartValue };
        }

        /// <inheritdoc />
        /// <param name="deserializedOperator"> The deserialized operator. </param>
        /// <param name="toolBoxItem">          The tool box item. </param>
        public UISwitch(ISOperator deserializedOperator, ToolBoxItem toolBoxItem) :
            base(deserializedOperator, toolBoxItem)
        {
            Initialize();
            // A deserialized block is given an empty list through its language item.
            DataPoints = new System.Collections.Generic.List<int>();
        }

        /// <inheritdoc />
        /// <param name="op"> The operator. </param>
        public UISwitch(UISwitch op) : base(op)
        {
            Initialize();
            // Reads the source's points through its language item and writes them to this block's
            // language item.
            DataPoints = op.DataPoints;
        }

        #endregion CTOR



        #region PROPERTIES

        /// <summary>Gets the language item; before the block is bound, the toolbox template that its language item is replicated from.</summary>
        public new IAnalogueSwitchOperator LanguageItem => (base.LanguageItem ?? GetItem()) as IAnalogueSwitchOperator;


        #endregion PROPERTIES





        public override bool RemoveUnusedConnector(IoDirection direction, System.Collections.Generic.List<ConnectorUsage> bannedConnectorUsages = null)
        {            
            // The caller's list is ignored; the base always receives a list naming
            // FirstDataInputConnector and DataInputConnector.
            return base.RemoveUnusedConnector(direction, new System.Collections.Generic.List<ConnectorUsage>() { ConnectorUsage.TrueCase, ConnectorUsage.FalseCase });
        }
        public System.Collections.Generic.List<int> DataPoints
        {
            // LanguageItem must implement IAnalogueSwitchOperator and hold its DataPoints as a
            // List<int>; otherwise the access or the cast fails.
            get => (System.Collections.Generic.List<int>)LanguageItem.DataPoints;
            set => LanguageItem.DataPoints = value;
        }

        #region CALLBACKS

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        private static void IsExpandedChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            // Ignores changes whose new value is not a bool or whose target is not a switch.
            if (!(e.NewValue is bool)) return;
            if (!(dependencyObject is UISwitch)) return;

            var uiSwitch = dependencyObject as UISwitch;

            // Collapsing replaces the panel with a fresh icon, sets z-index 1 and restores the
            // connector labels that were blanked on expand.
            if (!(bool)e.NewValue)
            {
                var svg = new SvgViewbox
                {
                    Height = 26,
                    Width = 26,
                    Stretch = Stretch.Uniform,
                    Source = new Uri(@"pack://application:,,,/RALSAVIA.Logic;component/Resources/Switch_v2.svg")
                };

                uiSwitch.Content = svg;
                Panel.SetZIndex(uiSwitch, 1);
                uiSwitch.SetConnectorNames();
                return;
            }

            // The static event fires for any switch that expands, before the panel is built, with
            // the block as sender.
            Expanded?.Invoke(uiSwitch, new EventArgs());
            var designerCanvas = Utility.GetDesignerCanvas(uiSwitch);

            // A new settings panel is built on every expand from the project instance, the
            // containing canvas and the block, and is stored in ItemSettings as well as shown.
            uiSwitch.ItemSettings = new SwitchOperatorSettings(Project.Instance, designerCanvas, uiSwitch);
            uiSwitch.Content = uiSwitch.ItemSettings;

            // Brought to the front so the panel overlaps neighbouring blocks.
            uiSwitch.BringToFront();

            // Labels are blanked after the panel is shown, so the connectors show no s, d or
            // number text while the block is expanded.
            foreach (var connector in uiSwitch.InputConnectors)
            {
                connector.NamePresentation = string.Empty;
            }
        }

        #endregion CALLBACKS



        #region METHODS

        private void Initialize()
        {
            _maxOutputConnectors = 1;
            // Inputs range from 3 to 12; with the naming in SetConnectorNames that means the s and
            // d inputs plus 1 to 10 numbered data inputs.
            _maxInputConnectors = 12;
            _minInputConnectors = 3;
            _minOutputConnectors = 1;

            var svg = new SvgViewbox
            {
                Height = 26,
                Width = 26,
                Stretch = Stretch.Uniform,
                Source = new Uri(@"pack://application:,,,/RALSAVIA.Logic;component/Resources/Switch_v2.svg")
            };

            Content = svg;

            // Runs at the end of Initialize; if there are no input connectors yet, it returns
            // without labelling anything.
            SetConnectorNames();
        }

        public void SetConnectorNames()
        {
            // With no input connectors there is nothing to label.
            if (!InputConnectors.Any()) return;

            foreach (var connector in InputConnectors)
            {
                // Label display is switched on for every input, including those that are blanked
                // later while expanded.
                connector.ShowNamePresentation = true;
                var index = GetIndexOfConnector(connector);

                switch (index)
                {
                    case 0:
                        connector.NamePresentation = "s";
                        break;
                    case 1:
                        connector.NamePresentation = "d";
                        break;
                    default:
                        // Numbering starts at 1 from the third input: index 2 shows 1 and index 11
                        // shows 10.
                        connector.NamePresentation = (index - 1).ToString();
                        break;
                }
            }
        }

        #endregion METHODS
    }

    /// <summary>
    /// Function object block whose Image is taken from its toolbox item when that item is a
    /// ToolBoxItemIxranoDefinedSwitchFunctionObject.
    /// </summary>
    public class UISwitchFunctionObjectIxranoDefined : UIFunctionObjectIxranoDefined
    {
        /// <summary>
        /// Holds the image text; every read overwrites it from the toolbox item when that item is
        /// of the switch type.
        /// </summary>
        private string _image;

        /// <summary>Initializes a new instance of the <see cref="UISwitchFunctionObjectIxranoDefined"/> class.</summary>
        /// <param name="toolBoxItem">          The tool box item.</param>
        /// <param name="functionObject">       The function object.</param>
        /// <param name="parentDesignerCanvas"> The parent designer canvas.</param>
        /// <param name="fromLanguageManager">  The from language manager.</param>
        public UISwitchFunctionObjectIxranoDefined(ToolBoxItemIxranoDefinedFunctionObject toolBoxItem,
            Obvavia.LanguageModel.IFunctionObject functionObject,
            DesignerCanvas parentDesignerCanvas, bool fromLanguageManager) : base(toolBoxItem, functionObject,
            parentDesignerCanvas, fromLanguageManager)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="UISwitchFunctionObjectIxranoDefined"/> class.</summary>
        /// <param name="deserializedFunctionObject">The deserialized function object.</param>
        /// <param name="toolBoxItem">               The tool box item.</param>
        /// <param name="functionObject">            The function object.</param>
        /// <param name="parentDesignerCanvas">      The parent designer canvas.</param>
        /// <param name="mergeInformation">          The merge information.</param>
        public UISwitchFunctionObjectIxranoDefined(ISFunctionObject deserializedFunctionObject,
            ToolBoxItemIxranoDefinedFunctionObject toolBoxItem, Obvavia.LanguageModel.IFunctionObject functionObject,
            DesignerCanvas parentDesignerCanvas, MergeInformation mergeInformation) : base(deserializedFunctionObject,
            toolBoxItem, functionObject, parentDesignerCanvas, mergeInformation)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="UISwitchFunctionObjectIxranoDefined"/> class.</summary>
        /// <param name="uiFunctionObjectIxranoDefined">The UI function object ixrano defined.</param>
        /// <param name="parentDesignerCanvas">         The parent designer canvas.</param>
        public UISwitchFunctionObjectIxranoDefined(UIFunctionObjectIxranoDefined uiFunctionObjectIxranoDefined,
            DesignerCanvas parentDesignerCanvas) : base(uiFunctionObjectIxranoDefined, parentDesignerCanvas)
        {
        }

        public string Image
        {
            get
            {
                // Every read refreshes the field from the toolbox item's FunctionInterface, so a
                // value given to the setter is replaced, with null too when FunctionInterface is
                // null.
                if (ToolBoxItem is ToolBoxItemIxranoDefinedSwitchFunctionObject functionObject)
                {
                    _image = functionObject.FunctionInterface?.Image;
                }

                // A null image and an empty one both come back as null.
                if (!string.IsNullOrEmpty(_image))
                {
                    return _image;
                }

                return null;
            }

            set
            {
                _image = value;
            }
        }
    }
}
