/*
 * Edits a nullable time of day through three two-digit text boxes and two step buttons. All state
 * lives in the single Time dependency property. Hours, Minutes and Seconds each read one part of
 * it and, when set, rebuild the whole TimeSpan. Every real change to Time runs OnTimechanged,
 * which tells the bound boxes to re-read all three parts and raises SelectedTimeChanged. The focus
 * handlers record which box was used last, and the step buttons act on that box alone.
 */
namespace Ixrano.RALSAVIA.Logic.UI
{
    using System;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for TimePickerControl.xaml
    /// </summary>
    public partial class TimePickerControl : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Matches any run of non-digit characters, so text is allowed only when it is made of
        /// digits alone; an empty string has no match and passes.
        /// </summary>
        private static readonly Regex _regex = new Regex("[^0-9]+");
        /// <summary>
        /// After any box has had focus, exactly one of these flags is true, naming the part the
        /// step buttons change; nothing resets them when focus leaves, so the last box used stays
        /// the target.
        /// </summary>
        private bool _hoursFocused;
        private bool _minutesFocused;
        private bool _secondsFocused;

        /// <summary>
        /// Depedency property for Time.
        /// </summary>
        public static DependencyProperty TimeProperty = null;

        /// <summary>
        /// Verifies that a string is an int value.
        /// </summary>
        private static bool IsTextAllowed(string text)
        {
            return !_regex.IsMatch(text);
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Event which tracks when a time element is changed.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion INotifyPropertyChanged Members        

        static TimePickerControl()
        {
            var metadata = new PropertyMetadata(OnTimechanged);
            // Registers Time as a nullable TimeSpan with OnTimechanged as its change callback; WPF
            // calls the callback only when the stored value actually differs.
            TimeProperty = DependencyProperty.Register("Time", typeof(TimeSpan?), typeof(TimePickerControl), metadata);
        }

        /// <summary>
        /// Initializes a new instance of the TimePickerControl class.
        /// </summary>
        public TimePickerControl()
        {
            this.InitializeComponent();
        }

        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            // Raises all three part names once the control is loaded, so the bound boxes show the
            // current Time even if it was set before their bindings existed.
            this.OnPropertyChanged("Hours");
            this.OnPropertyChanged("Minutes");
            this.OnPropertyChanged("Seconds");
        }

        /// <summary>
        /// Initializes a new instance of the TimePickerControl class with specified time.
        /// </summary>
        /// <param name="timespan"> Specified time value. </param>
        public TimePickerControl(TimeSpan? timespan)
        {
            // Time is stored before the boxes and their bindings are created; the Loaded handler
            // later raises the part names so the boxes pick this value up.
            this.SetValue(TimeProperty, timespan);
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the nullable time of time picker.
        /// </summary>
        public TimeSpan? Time
        {
            get => (TimeSpan?)this.GetValue(TimeProperty);
            set
            {
                // SetValue runs OnTimechanged only on a real change, so the raises below make the
                // boxes refresh even when the same time is assigned again. A binding that targets
                // Time directly skips this setter and relies on the callback alone.
                this.SetValue(TimeProperty, value);
                this.OnPropertyChanged("Hours");
                this.OnPropertyChanged("Minutes");
                this.OnPropertyChanged("Seconds");
            }
        }

        /// <summary>
        /// Gets or sets the nullable hours of time picker.
        /// </summary>
        public int? Hours
        {
            get
            {
                // Only the Hours component is returned, so whole days in Time are not shown: for
                // 1.02:00:00 this yields 2.
                TimeSpan? time = (TimeSpan?)this.GetValue(TimeProperty);
                if (!time.HasValue)
                {
                    return null;
                }

                return time.Value.Hours;
            }

            set
            {
                // A null part, which the box binding passes when its text is cleared to its
                // TargetNullValue, empties the whole Time, so the other two boxes go blank as
                // well.
                if (!value.HasValue)
                {
                    this.SetValue(TimeProperty, null);
                }
                else
                {
                    TimeSpan? time = (TimeSpan?)this.GetValue(TimeProperty);
                    if (!time.HasValue)
                    {
                        // On an empty picker a part is set on top of zero, so typing 7 into a
                        // blank hours box gives a Time of 7:00:00.
                        time = default(TimeSpan);
                    }

                    // The TimeSpan constructor normalises out-of-range parts, and old days are
                    // dropped because only Hours, Minutes and Seconds are carried over. With two
                    // digits allowed, hours 25 becomes one day and one hour, which the box then
                    // shows as 1.
                    this.SetValue(TimeProperty, new TimeSpan(value.Value, time.Value.Minutes, time.Value.Seconds));
                }

                // OnTimechanged has already notified all parts if the value changed; this raise
                // covers a value that stayed the same.
                this.OnPropertyChanged("Hours");
            }
        }

        /// <summary>
        /// Gets or sets the nullable minutes of time picker.
        /// </summary>
        public int? Minutes
        {
            get
            {
                TimeSpan? time = (TimeSpan?)this.GetValue(TimeProperty);
                if (!time.HasValue)
                {
                    return null;
                }

                return time.Value.Minutes;
            }

            set
            {
                if (!value.HasValue)
                {
                    this.SetValue(TimeProperty, null);
                }
                else
                {
                    TimeSpan? time = (TimeSpan?)this.GetValue(TimeProperty);
                    if (!time.HasValue)
                    {
                        time = default(TimeSpan);
                    }

                    // Minutes above 59 carry into hours: at 10:59:00 a step up builds new
                    // TimeSpan(10, 60, 0), which is 11:00:00, and typing 75 at 10:00:00 gives
                    // 11:15:00.
                    this.SetValue(TimeProperty, new TimeSpan(time.Value.Hours, value.Value, time.Value.Seconds));
                }

                this.OnPropertyChanged("Minutes");
            }
        }

        /// <summary>
        /// Gets or sets the nullable seconds of time picker.
        /// </summary>
        public int? Seconds
        {
            get
            {
                TimeSpan? time = (TimeSpan?)this.GetValue(TimeProperty);
                if (!time.HasValue)
                {
                    return null;
                }

                return time.Value.Seconds;
            }

            set
            {
                if (!value.HasValue)
                {
                    this.SetValue(TimeProperty, null);
                }
                else
                {
                    TimeSpan? time = (TimeSpan?)this.GetValue(TimeProperty);
                    if (!time.HasValue)
                    {
                        time = default(TimeSpan);
                    }

                    // Seconds carry the same way: 00:00:59 plus one becomes 00:01:00.
                    this.SetValue(TimeProperty, new TimeSpan(time.Value.Hours, time.Value.Minutes, value.Value));
                }

                this.OnPropertyChanged("Seconds");
            }
        }

        /// <summary>
        /// Occurs when the time picker time is changed.
        /// </summary>
        public event EventHandler SelectedTimeChanged;

        private void OnPropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Updates the Hours, Minutes and Seconds as the time changes.
        /// </summary>
        private static void OnTimechanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only for TimePickerControl, so the cast always holds.
            TimePickerControl timeSpanPicker = (TimePickerControl)target;
            timeSpanPicker.OnPropertyChanged("Hours");
            timeSpanPicker.OnPropertyChanged("Minutes");
            timeSpanPicker.OnPropertyChanged("Seconds");
            // Fires for every distinct new value, whether it came from typing, the step buttons or
            // code setting Time, with the control as sender.
            timeSpanPicker.SelectedTimeChanged?.Invoke(target, new System.EventArgs());
        }

        /// <summary>
        /// Determines the accepted input format of the TextBoxControl.
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled drops the whole composition if any character in it is not
            // a digit.
            e.Handled = !IsTextAllowed(e.Text);
        }

        /// <summary>
        /// Increases the Hours/Minutes/Seconds of the TimePickerControl as it is selected.
        /// </summary>
        private void IncreaseSpeedSimulationTime_OnClick(object sender, RoutedEventArgs e)
        {
            // The buttons are not focusable, so clicking them leaves keyboard focus in the box,
            // and the flags choose the part. A null part plus one stays null, so on an empty
            // picker a step up leaves Time empty. Focus and SelectAll keep the part highlighted
            // for the next click or keystroke.
            if (this._hoursFocused)
            {
                this.Hours = this.Hours + 1;
                this.HoursInput.Focus();
                this.HoursInput.SelectAll();
            }
            else if (this._minutesFocused)
            {
                this.Minutes = this.Minutes + 1;
                this.MinutesInput.Focus();
                this.MinutesInput.SelectAll();
            }
            else if (this._secondsFocused)
            {
                this.Seconds = this.Seconds + 1;
                this.SecondsInput.Focus();
                this.SecondsInput.SelectAll();
            }
        }

        /// <summary>
        /// Decreases the Hours/Minutes/Seconds of the TimePickerControl as it is selected.
        /// </summary>
        private void DecreaseSimulationTimeButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (this._hoursFocused)
            {
                // A null hour compares false here and takes the else branch, the same as zero.
                if (this.Hours > 0)
                {
                    this.Hours = this.Hours - 1;
                    this.HoursInput.Focus();
                    this.HoursInput.SelectAll();
                }
                else
                {
                    // At zero hours the step moves down to the minutes part: 00:00:30 becomes
                    // 00:59:30 and minutes becomes the target. The flags are also set directly, so
                    // the next click acts on minutes even if the focus event did not run.
                    this.Minutes = 59;
                    this.MinutesInput.Focus();
                    this.MinutesInput.SelectAll();

                    this._hoursFocused = false;
                    this._minutesFocused = true;
                }
            }
            else if (this._minutesFocused)
            {
                if (this.Minutes > 0)
                {
                    this.Minutes = this.Minutes - 1;
                    this.MinutesInput.Focus();
                    this.MinutesInput.SelectAll();
                }
                else
                {
                    // The same hand-off one level down: at zero minutes the seconds part is set to
                    // 59 and becomes the target.
                    this.Seconds = 59;
                    this.SecondsInput.Focus();
                    this.SecondsInput.SelectAll();

                    this._minutesFocused = false;
                    this._secondsFocused = true;
                }
            }
            else if (this._secondsFocused)
            {
                // Seconds are the lowest part, so at zero the click does nothing; these buttons
                // never take any part below zero.
                if (this.Seconds > 0)
                {
                    this.Seconds = this.Seconds - 1;
                    this.SecondsInput.Focus();
                    this.SecondsInput.SelectAll();
                }
            }
        }

        /// <summary>
        /// Handles the preview of key down call.
        /// </summary>
        /// <param name="sender"> The data object that is referred. </param>
        /// <param name="e"> The trigger event that catches a data action. </param>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is swallowed before the box handles it, so it never reaches the text.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Tracks when a TextBoxControl gets selected.
        /// </summary>
        private void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!(sender is TextBox textBox))
            {
                return;
            }

            // The cases match the x:Name values in the XAML. A box renamed there but not here
            // falls to the default branch, which clears every flag, so the step buttons then do
            // nothing.
            switch (textBox.Name)
            {
                case nameof(this.HoursInput):
                    this._hoursFocused = true;
                    this._minutesFocused = false;
                    this._secondsFocused = false;
                    break;

                case nameof(this.MinutesInput):
                    this._hoursFocused = false;
                    this._minutesFocused = true;
                    this._secondsFocused = false;
                    break;

                case nameof(this.SecondsInput):
                    this._hoursFocused = false;
                    this._minutesFocused = false;
                    this._secondsFocused = true;
                    break;

                default:
                    this._hoursFocused = false;
                    this._minutesFocused = false;
                    this._secondsFocused = false;
                    break;
            }
        }

        /// <summary>
        /// Tracks when a MouseUp event is triggered with a TextBoxControl.
        /// </summary>
        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is TextBox textBox))
            {
                return;
            }

            // Selecting the whole text on mouse-up means typing after a click replaces both digits
            // instead of being stopped by MaxLength 2.
            textBox.Focus(); // Always focus to edit
            textBox.SelectAll(); // No flashing as a MouseUp/LostFocus is intercepted
        }
    }
}
