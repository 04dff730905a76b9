/*
 * Shows the timer, on-delay timer and off-delay timer blocks, picking the icon by the block's
 * Type, always with two inputs and one output. Each constructor runs Initialize, which looks up
 * the millisecond unit and passes it to the base setup. During simulation OnStateUpdated converts
 * the analog state into a clock string in Time. ResetState zeroes the state so the display returns
 * to zero, and a left click raises an item update when the evaluation state may change. Unlike the
 * other blocks here, these blocks are never assigned an ID.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using UnitInterface = Ixrano.Units.Interface;
using SharpVectors.Converters;

namespace Ixrano.RALSAVIA.Logic.UIItems
{
    /// <summary>
    /// UI representation of the time based operators (timer, on delay timer and off delay timer)
    /// </summary>
    public class UITimer : UIOperatorWithAnalogState
    {
        /// <summary>
        /// Millisecond unit found in Initialize; OnStateUpdated converts the state into this unit
        /// before formatting.
        /// </summary>
        private Ixrano.Units.Unit ms;

        static UITimer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UITimer), new FrameworkPropertyMetadata(typeof(UITimer)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UITimer"/> class. 
        /// </summary>
        /// <param name="type">
        /// The type.
        /// </param>
        public UITimer(ToolBoxItem type)
            : base(type)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UITimer"/> class. 
        /// </summary>
        /// <param name="deserializedOperator">
        /// The deserialized operator.
        /// </param>
        /// <param name="toolBoxItem">
        /// The tool box item.
        /// </param>
        public UITimer(ISOperator deserializedOperator, ToolBoxItem toolBoxItem)
            : base(deserializedOperator, toolBoxItem)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UITimer"/> class. 
        /// </summary>
        /// <param name="uitimer">
        /// The uitimer.
        /// </param>
        public UITimer(UITimer uitimer)
            : base(uitimer)
        {
            this.Initialize();
        }

        /// <summary>
        /// The on state updated.
        /// </summary>
        public override void OnStateUpdated()
        {
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            // A state of 0 or of 0x7FFFFFFF sets IsMinTime and shows 00:00:00.000, the formatted
            // value of tick zero.
            if (this.InternalState.State == 0 || this.InternalState.State == 0x7FFFFFFF)
            {
                this.IsMinTime = true;
                DateTime dz = new DateTime(0);
                this.Time = dz.ToString("HH:mm:ss.fff", culture);
                return;
            }

            // Calculate time
            TimeSpan ts = TimeSpan.FromMilliseconds((int)((UnitInterface.Fraction)this.InternalState.State * this.InternalState.Unit.One)[this.ms].Value);

            // Above, the state times its unit's One is read in milliseconds and truncated to int:
            // 1500 in ms gives 00:00:01.500. Only positive spans pass this check, and any other
            // span keeps the previous Time and IsMinTime.
            if (ts.Ticks > DateTime.MinValue.Ticks && ts.Ticks < DateTime.MaxValue.Ticks)
            {
                // Counting from tick zero makes HH the hour of the day, so a span of 26 hours
                // shows as 02:00:00.000.
                DateTime d = new DateTime(ts.Ticks);
                this.Time = d.ToString("HH:mm:ss.fff", culture);
                this.IsMinTime = false;
            }
        }

        /// <summary>
        /// The initialize.
        /// </summary>
        protected void Initialize()
        {
            // Fetched on every Initialize call so the base setup and the time display both use the
            // same millisecond unit.
            UnitInterface.UnitManager.UnitSystem.TryGetUnit("ms", out this.ms);

            Initialize(this.ms);
            this.IsTimeBasedOperator = true;

            this._maxOutputConnectors = 1;
            this._maxInputConnectors = 2;
            // Minimum equals maximum, so every timer keeps exactly two inputs and one output.
            this._minInputConnectors = 2;
            this._minOutputConnectors = 1;
            
            var content = new SvgViewbox();
            content.Height = 28;
            content.Width = 28;
            content.Stretch = Stretch.Uniform;
            // Source starts null and stays null for any Type other than the three timer kinds,
            // which leaves the viewbox empty.
            content.Source = null;
            switch(Type)
            {
                case Infrastructure.ItemType.TIMER:
                    content.Source = new System.Uri(@"pack://application:,,,/RALSAVIA.Logic;component/Resources/TIMER_v5.svg");
                    break;

                case Infrastructure.ItemType.ONDELAYTIMER:
                    content.Source = new System.Uri(@"pack://application:,,,/RALSAVIA.Logic;component/Resources/TIMERONDELAY_v5.svg");
                    break;

                case Infrastructure.ItemType.OFFDELAYTIMER:
                    content.Source = new System.Uri(@"pack://application:,,,/RALSAVIA.Logic;component/Resources/TIMEROFFDELAY_v5.svg");
                    break;

                default:
                    break;
            }
            this.Content = content;
        }

        public override void ResetState()
        {
            base.ResetState();
            // Zeroing after base.ResetState makes the next OnStateUpdated take the zero branch
            // instead of showing the last elapsed time.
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
            // and the block is not an instrument; the base handler runs afterwards either way.
            if (this.SimulationMode && this.PossibleToChangeEvaluationState && this.IsInstrument == false)
            {
                this.RaiseItemUpdated();
            }

            base.OnMouseLeftButtonDown(e);
        }
    }
}
