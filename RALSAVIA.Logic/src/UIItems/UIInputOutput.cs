/*
 * Shared part of the input and output blocks: a block bound to one signal (a toolbox input or
 * output item) with one pin, built new, from a saved project item or as a copy.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Obvavia.Graph;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.HelpClasses;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.Units;
using Ixrano.Units.Interface;

namespace Ixrano.RALSAVIA.Logic.UIItems
{
    public abstract class UIInputOutput : UIItem
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(string), typeof(UIInputOutput), new UIPropertyMetadata("0", OnValueChanged));

        /// <summary>Width of the pin drawn beside the block.</summary>
        protected double _connectorWidth = 16;

        /// <summary>Input and output blocks take the template keyed to UIInputOutput (Themes/Generic.xaml).</summary>
        static UIInputOutput()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UIInputOutput), new FrameworkPropertyMetadata(typeof(UIInputOutput)));
        }

        protected UIInputOutput(ToolBoxItemInputOutput toolBoxItem) : base(toolBoxItem)
        {
            ID = toolBoxItem.Name;
            foreach (IConnector c in toolBoxItem.BicItem.InputConnectors)
            {
                InputConnectors.Add(new Connector(c) { ParentUiItem = this, Direction = IoDirection.In });
            }

            foreach (IConnector c in toolBoxItem.BicItem.OutputConnectors)
            {
                OutputConnectors.Add(new Connector(c) { ParentUiItem = this, Direction = IoDirection.Out });
            }
        }

        protected UIInputOutput(ISItem deserializedItem, ToolBoxItemInputOutput toolBoxItem) : base(toolBoxItem)
        {
            Tag = deserializedItem;
            ID = toolBoxItem.Name;
            UniqueID = deserializedItem.UniqueID;
            foreach (ISConnector c in deserializedItem.InputConnectors ?? new System.Collections.Generic.List<ISConnector>())
            {
                InputConnectors.Add(new Connector(c) { ParentUiItem = this, Direction = IoDirection.In });
            }

            foreach (ISConnector c in deserializedItem.OutputConnectors ?? new System.Collections.Generic.List<ISConnector>())
            {
                OutputConnectors.Add(new Connector(c) { ParentUiItem = this, Direction = IoDirection.Out });
            }

            SetLeftTop(deserializedItem.Left, deserializedItem.Top);
        }

        protected UIInputOutput(UIInputOutput item) : base(item.ToolBoxItem)
        {
            ID = item.ID;
            foreach (Connector c in item.InputConnectors)
            {
                InputConnectors.Add(new Connector(c) { ParentUiItem = this, Direction = IoDirection.In });
            }

            foreach (Connector c in item.OutputConnectors)
            {
                OutputConnectors.Add(new Connector(c) { ParentUiItem = this, Direction = IoDirection.Out });
            }

            SetLeftTop(item.Left, item.Top);
        }

        public ToolBoxItemInputOutput ToolBoxItemInputOutput => ToolBoxItem as ToolBoxItemInputOutput;

        /// <summary>Raised by Reset so the settings panels put the simulated value back.</summary>
        public event EventHandler ResetInputValue;

        /// <summary>The simulated value shown in the block (as text).</summary>
        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// The typed value (in the pin's default unit) becomes the analog state of the value pin,
        /// which the simulations read; text that is no number ("NaN") leaves no value.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not UIInputOutput item || item.OutputConnectors.Count == 0)
            {
                return;
            }

            var unit = item.OutputConnectors[0].Unit ?? UnitManager.UnitSystem.Dimensionless;
            item.OutputConnectors[0].AnalogState = decimal.TryParse((string)e.NewValue, NumberStyles.Number, CultureInfo.CurrentCulture, out var value)
                ? new Measure(unit, new Fraction((int)(1000 * value), 1000))
                : null;
        }

        /// <summary>Shows the chart window of a pin; the sender is the UIInputOutput to chart.</summary>
        public static event ShowGraphEventHandler ShowGraph;

        /// <summary>In fault search a double click on a pin shows its chart.</summary>
        protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (FaultSearchMode || ConnectedFaultSearchMode)
            {
                ShowGraph?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>The last Ixrano status the live simulation read for the pin.</summary>
        public IxranoState IxranoState { get; set; } = IxranoState.NotAvailable;

        private void SetLeftTop(double left, double top)
        {
            Left = double.IsNaN(left) ? 0 : left;
            Top = double.IsNaN(top) ? 0 : top;
            Canvas.SetLeft(this, Left);
            Canvas.SetTop(this, Top);
        }

        public override IItem GetItem()
        {
            return LanguageItem;
        }

        public override void Destroy()
        {
            DesignerCanvas canvas = Utility.GetDesignerCanvas(this);
            if (canvas == null)
            {
                return;
            }

            foreach (var c in InputConnectors.Concat(OutputConnectors).ToList())
            {
                canvas.ConnectionManager.DeleteConnection(c);
            }

            canvas.Schema.RemoveItem(GetItem());
        }

        public override void Reset()
        {
            DesignerCanvas parentCanvas = Utility.GetDesignerCanvas(this);
            _resetInProgress = true;
            SimulationMode = false;
            FaultSearchMode = false;
            ScenarioMode = false;
            TimeMode = false;
            ResetState();
            ResetInputValue?.Invoke(this, EventArgs.Empty);
            if (parentCanvas != null)
            {
                IsLocked = parentCanvas.IsLocked;
            }

            _resetInProgress = false;
        }

        public override void ResetState()
        {
            GraphicalState = GraphicalState.NotActive;
        }

        public override void SetState(GraphicalState state)
        {
            GraphicalState = state;
        }

        /// <summary>Binds the pins, by index, to the language manager item's connectors.</summary>
        public override void SaveUniqueLanguageManagerItem(IItem uniqueItem)
        {
            LanguageItem = uniqueItem;
            for (int i = 0; i < InputConnectors.Count && i < uniqueItem.InputConnectors.Length; i++)
            {
                InputConnectors[i].InterfaceConnector = uniqueItem.InputConnectors[i];
            }

            for (int i = 0; i < OutputConnectors.Count && i < uniqueItem.OutputConnectors.Length; i++)
            {
                OutputConnectors[i].InterfaceConnector = uniqueItem.OutputConnectors[i];
            }
        }

        public override void SetPosition(Point position)
        {
            if (Parent is DesignerCanvas parent)
            {
                Place(parent, position);
                if (Left > parent.ActualWidth - ActualWidth) Left = parent.ActualWidth - ActualWidth;
                if (Top > parent.ActualHeight - ActualHeight) Top = parent.ActualHeight - ActualHeight;
                Canvas.SetLeft(this, Left);
                Canvas.SetTop(this, Top);
            }
        }

        public override void SetPositionAndAdjustCanvas(Point position)
        {
            if (Parent is DesignerCanvas parent)
            {
                Place(parent, position);
                if (Left > parent.ActualWidth - ActualWidth || Top > parent.ActualHeight - ActualHeight)
                {
                    parent.AutoResizeCanvas();
                }

                Canvas.SetLeft(this, Left);
                Canvas.SetTop(this, Top);
            }
        }

        /// <summary>Keeps the block inside its column of the canvas.</summary>
        protected abstract void Place(DesignerCanvas parent, Point position);
    }
}
