/*
 * Shows a stepwise linear conversion block that displays an icon or, while IsExpanded is true, a
 * settings panel in its place. The input unit, the output unit and the list of integer (x, y) data
 * points are held in fields here and pushed to the language item by the property setters.
 * SaveUniqueLanguageManagerItem pulls these values back into the fields without pushing them
 * again. The unit presentation strings are recomputed whenever a unit setter runs and on each
 * validation refresh. The block always has exactly one input and one output connector.
 */
using Obvavia.Graph;
using Obvavia.LanguageModel.Operators;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.Units;
using Ixrano.Units.Interface;
using SharpVectors.Converters;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;
using Ixrano.RALSAVIA.Logic.HelpClasses;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace Ixrano.RALSAVIA.Logic.UIItems
{
    /// <inheritdoc cref="UIOperator" />
    public class UIStepwiseLinearConversion : UIOperator
    {
        #region STATIC READONLY FIELDS

        /// <summary>
        /// Defaults to false, so a new block starts collapsed; every change runs
        /// IsExpandedChangedCallback.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty;

        #endregion STATIC READONLY FIELDS

        #region STATIC CTOR

        static UIStepwiseLinearConversion()
        {
            IsExpandedProperty = DependencyProperty.Register(
                nameof(IsExpanded), typeof(bool), typeof(UIStepwiseLinearConversion),
                new PropertyMetadata(false, IsExpandedChangedCallback));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(UIStepwiseLinearConversion),
                new FrameworkPropertyMetadata(typeof(UIStepwiseLinearConversion)));
        }

        #endregion STATIC CTOR



        #region STATIC EVENTS

        /// <summary>Occurs when the operator is expanded.</summary>
        public static event ExpandedStepwiseLinearConversionEventHandler Expanded;

        #endregion STATIC EVENTS





        #region FIELDS

        private Unit _inputUnit;
        private Unit _outputUnit;

        /// <summary>
        /// Starts as an empty list, so DataPoints never returns null before anything is assigned.
        /// </summary>
        private List<(int x, int y)> _dataPoints = new List<(int x, int y)>();

        #endregion FIELDS

        #region CTOR

        /// <inheritdoc />
        /// <param name="type">        The type. </param>
        public UIStepwiseLinearConversion(ToolBoxItem type) : base(type)
        {
            Initialize();
        }

        /// <inheritdoc />
        /// <param name="deserializedOperator"> The deserialized operator. </param>
        /// <param name="toolBoxItem">          The tool box item. </param>
        public UIStepwiseLinearConversion(ISOperator deserializedOperator, ToolBoxItem toolBoxItem) :
            base(deserializedOperator, toolBoxItem)
        {
            Initialize();
        }

        /// <inheritdoc />
        /// <param name="op"> The operator. </param>
        public UIStepwiseLinearConversion(UIStepwiseLinearConversion op) : base(op)
        {
            // Initialize runs first, so the copied units and points are applied after the icon and
            // connector limits are set.
            Initialize();

            InputUnit = op.InputUnit;
            OutputUnit = op.OutputUnit;
            // The copy's field receives the source's list object itself, not a new list, so
            // editing one block's points in place also changes the other's.
            DataPoints = op.DataPoints;
        }

        #endregion CTOR

        #region PROPERTIES

        /// <summary>Gets the language item.</summary>
        public new IStepwiseLinearConversionOperator LanguageItem =>
            base.LanguageItem as IStepwiseLinearConversionOperator;

        /// <summary>
        /// Unit names shown on the block, or ? when a unit is missing; they are set by the unit
        /// setters, SaveUniqueLanguageManagerItem and RefreshValidationStatus.
        /// </summary>
        public string InputUnitPresentation { get; private set; }
        public string OutputUnitPresentation { get; private set; }

        /// <summary>Gets or sets the input unit.</summary>
        public Unit InputUnit
        {
            get => _inputUnit;
            set
            {
                // An equal unit returns early; when the current unit is null the value is always
                // written, even if it is null as well.
                if (_inputUnit != null && _inputUnit.Equals(value)) return;

                _inputUnit = value;

                // Every real change is pushed to the language item's input connector, so
                // LanguageItem must already be available when this setter runs.
                LanguageItem.SetInputConnectorUnit(_inputUnit);
                // Falls back to ? both for a null unit and when UnitManager returns no
                // presentation name.
                InputUnitPresentation = (_inputUnit != null ? UnitManager.GetPresentationName(_inputUnit) : null) ?? "?";
            }
        }

        /// <summary>Gets or sets the output unit.</summary>
        public Unit OutputUnit
        {
            get => _outputUnit;
            set
            {
                // Same rule as the input unit: return early only when a non-null current unit
                // equals the new one, otherwise write it and push it to the output connector.
                if (_outputUnit != null && _outputUnit.Equals(value)) return;

                _outputUnit = value;
                LanguageItem.SetOutputConnectorUnit(_outputUnit);
                OutputUnitPresentation = (_outputUnit != null ? UnitManager.GetPresentationName(_outputUnit) : null) ?? "?";
            }
        }

        public List<(int x, int y)> DataPoints
        {
            get => _dataPoints;
            set
            {
                // The field keeps the caller's list object, and the same object is handed to the
                // language item.
                _dataPoints = value;
                LanguageItem.DataPoints = _dataPoints;
            }
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        #endregion PROPERTIES



        #region CALLBACKS

        private static void IsExpandedChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            // Ignores changes whose new value is not a bool or whose target is not this type.
            if (!(e.NewValue is bool)) return;
            if (!(dependencyObject is UIStepwiseLinearConversion)) return;

            var uiSwitch = dependencyObject as UIStepwiseLinearConversion;

            // Collapsing builds a fresh icon, drops the settings panel from the content and sets
            // z-index 1.
            if (!(bool)e.NewValue)
            {
                var svg = new SvgViewbox
                {
                    Height = 26,
                    Width = 26,
                    Stretch = Stretch.Uniform,
                    Source = new Uri(@"pack://application:,,,/RALSAVIA.Logic;component/Resources/STEPWISELINEAR_v3_2.svg")
                };
                
                uiSwitch.Content = svg;
                Panel.SetZIndex(uiSwitch, 1);
                return;
            }

            // The static event fires before the panel is built, for any block that expands, with
            // the block as sender and empty EventArgs.
            Expanded?.Invoke(uiSwitch, new EventArgs());

            var designerCanvas = Utility.GetDesignerCanvas(uiSwitch);
            // A new settings panel is built on every expand from the project instance, the canvas
            // that holds the block and the block itself; it is kept in ItemSettings and shown as
            // the content.
            uiSwitch.ItemSettings = new StepwiseLinearConversionSettings(Project.Instance, designerCanvas, uiSwitch);
            uiSwitch.Content = uiSwitch.ItemSettings;

            // Brought to the front so the panel is drawn above neighbouring blocks.
            uiSwitch.BringToFront();
        }

        #endregion CALLBACKS



        #region METHODS

        private void Initialize()
        {
            // Exactly one input and one output connector, since minimum equals maximum.
            _maxOutputConnectors = 1;
            _maxInputConnectors = 1;
            _minInputConnectors = 1;
            _minOutputConnectors = 1;

            var svg = new SvgViewbox
            {
                Height = 26,
                Width = 26,
                Stretch = Stretch.Uniform,
                Source = new Uri(@"pack://application:,,,/RALSAVIA.Logic;component/Resources/STEPWISELINEAR_v3_2.svg")
            };

            Content = svg;
        }

        /// <param name="uniqueItem"> The unique item. </param>
        public override void SaveUniqueLanguageManagerItem(IItem uniqueItem)
        {
            // Items of any other type are ignored entirely, including the base save.
            if (uniqueItem is IStepwiseLinearConversionOperator slcOperator)
            {
                base.SaveUniqueLanguageManagerItem(uniqueItem);

                // Backing fields are written directly, so nothing is pushed back to the language
                // item; index 0 of each connector list must exist.
                _inputUnit = (Unit)slcOperator.InputConnectors[0].Unit;
                // The UnitManager presentation name is shown, as in the setters; a null unit
                // shows ?.
                InputUnitPresentation = (_inputUnit != null ? UnitManager.GetPresentationName(_inputUnit) : null) ?? "?";

                _outputUnit = (Unit)slcOperator.OutputConnectors[0].Unit;
                OutputUnitPresentation = (_outputUnit != null ? UnitManager.GetPresentationName(_outputUnit) : null) ?? "?";

                // ToList builds a new list, so this field does not share a list object with the
                // item's data points.
                _dataPoints = slcOperator.DataPoints.ToList();
            }
        }

        public override void RefreshValidationStatus()
        {
            base.RefreshValidationStatus();
            // Reads the units from the block's own connectors after the base refresh, so the
            // labels follow whatever unit the connectors carry now.
            InputUnitPresentation = (InputConnectors[0].Unit != null ? UnitManager.GetPresentationName(InputConnectors[0].Unit) : null) ?? "?";
            OutputUnitPresentation = (OutputConnectors[0].Unit != null ? UnitManager.GetPresentationName(OutputConnectors[0].Unit) : null) ?? "?";
        }

        #endregion METHODS
    }
}
