/*
 * Shows a pulse generator block on the canvas with a fixed icon, exactly one input and one output,
 * and the elapsed time held in its analog state. Each constructor runs Initialize, which names
 * unnamed blocks, looks up the millisecond unit and hands it to the base setup. During simulation
 * OnStateUpdated turns the state into a clock string in Time. ResetState zeroes the state so the
 * display falls back to zero. A left click raises an item update when the block lets its
 * evaluation state change.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using SharpVectors.Converters;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using UnitInterface = Ixrano.Units.Interface;

namespace Ixrano.RALSAVIA.Logic.UIItems
{
    /// <summary>
    /// Pulse Generator - Timer.
    /// </summary>
    public class UIPulseGenerator : UIOperatorWithAnalogState
    {
        /// <summary>
        /// Shared by all pulse generators, so generated IDs run PulseGenerator_0, PulseGenerator_1
        /// and so on across every instance; it only advances when a block has no ID yet.
        /// </summary>
        private static int _counter;

        /// <summary>
        /// The ms.
        /// </summary>
        private Ixrano.Units.Unit ms;

        /// <summary>
        /// Initializes static members of the <see cref="UIPulseGenerator"/> class.
        /// </summary>
        static UIPulseGenerator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UIPulseGenerator), new FrameworkPropertyMetadata(typeof(UIPulseGenerator)));
        }

        #region CONSTRUCTORS

        /// <summary>
        /// Initializes a new instance of the <see cref="UIPulseGenerator"/> class.
        /// </summary>
        /// <param name="type"> The type. </param>
        public UIPulseGenerator(ToolBoxItem type)
            : base(type)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UIPulseGenerator"/> class.
        /// </summary>
        /// <param name="deserializedOperator">The deserialized operator.</param>
        /// <param name="toolBoxItem">The tool box item.</param>
        public UIPulseGenerator(ISOperator deserializedOperator, ToolBoxItem toolBoxItem)
            : base(deserializedOperator, toolBoxItem)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UIPulseGenerator"/> class.
        /// </summary>
        /// <param name="uisr">The uisr.</param>
        public UIPulseGenerator(UIPulseGenerator uisr)
            : base(uisr)
        {
            Initialize();
        }
        #endregion // CONSTRUCTORS

        #region METHODS

        /// <summary>
        /// Initializes the UIPulseGenerator.
        /// </summary>
        protected void Initialize()
        {
            SvgViewbox content;

            // Blocks that already carry an ID keep it; only a null or empty ID draws the next
            // counter value.
            if (string.IsNullOrEmpty(this.ID))
            {
                this.ID = "PulseGenerator_" + _counter++;
            }

            // The millisecond unit is kept so OnStateUpdated can express the state in milliseconds
            // whatever unit the state itself carries.
            UnitInterface.UnitManager.UnitSystem.TryGetUnit("ms", out this.ms);

            Initialize(this.ms);
            this.IsTimeBasedOperator = true;

            // Minimum equals maximum on both sides, so the block always has exactly one input and
            // one output connector.
            this._maxOutputConnectors = 1;
            this._maxInputConnectors = 1;
            this._minInputConnectors = 1;
            this._minOutputConnectors = 1;

            content = new SvgViewbox();
            content.Height = 30;
            content.Width = 30;
            content.Stretch = Stretch.Uniform;
            content.Source = new System.Uri(@"pack://application:,,,/RALSAVIA.Logic;component/Resources/PulseGenerator_v4.svg");
            this.Content = content;
        }

        /// <summary>
        /// The on state updated.
        /// </summary>
        public override void OnStateUpdated()
        {
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            // A state of 0 and a state of 0x7FFFFFFF are shown the same way: IsMinTime is set and
            // Time reads 00:00:00.000, the formatted value of tick zero.
            if (this.InternalState.State == 0 || this.InternalState.State == 0x7FFFFFFF)
            {
                this.IsMinTime = true;
                DateTime dz = new DateTime(0);
                this.Time = dz.ToString("HH:mm:ss.fff",culture);

                return;
            }

            // Calculate time
            TimeSpan ts = TimeSpan.FromMilliseconds((int)((UnitInterface.Fraction)this.InternalState.State * this.InternalState.Unit.One)[this.ms].Value);

            // Above, the state is multiplied by its unit's One, read in milliseconds and truncated
            // to int; a state of 2 in seconds gives 2000 ms and Time 00:00:02.000. Only positive
            // spans pass this check, and any other span leaves Time and IsMinTime at their
            // previous values.
            if (ts.Ticks > DateTime.MinValue.Ticks && ts.Ticks < DateTime.MaxValue.Ticks)
            {
                // The span becomes a DateTime counted from tick zero, so HH shows the hour of the
                // day: a span of 25 hours displays as 01:00:00.000.
                DateTime d = new DateTime(ts.Ticks);
                this.Time = d.ToString("HH:mm:ss.fff",culture);
                this.IsMinTime = false;
            }
        }

        /// <summary>
        /// The reset state.
        /// </summary>
        public override void ResetState()
        {
            base.ResetState();
            // Clearing the state after base.ResetState makes the next OnStateUpdated take the zero
            // branch instead of showing the last elapsed time.
            this.InternalState.State = 0; // Since this class is showing timing it needs to be reset.
        }

        /// <summary>
        /// The on mouse left button down.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)                        
        {
            // A click raises ItemUpdated only in simulation, when the evaluation state may change
            // and the block is not an instrument; the base handler runs afterwards in every case.
            if (this.SimulationMode && this.PossibleToChangeEvaluationState && this.IsInstrument == false)
            {
                this.RaiseItemUpdated();
            }

            base.OnMouseLeftButtonDown(e);
        }
        #endregion // METHODS
    }
}
