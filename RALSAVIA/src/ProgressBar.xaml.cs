/*
 * Shows a small progress window that starts indeterminate and cannot be closed by the user.
 * Callers switch it to a percentage with SetProgress, add text with SetProgressLabel, and may
 * reveal an OK button that closes it through WindowExtensions.ForceClose. The title constructor
 * also tries to attach the window to the currently active window so it centres over it. Close
 * permission is kept through WindowBehaviours, and changes to it from background threads are
 * passed to the window's dispatcher.
 */
namespace Ixrano.RALSAVIA.Application
{
    #region using directives

    using System;
    using System.Windows;
    using System.Windows.SDP3Extensions;

    using Ixrano.RALSAVIA.PresentationFramework;

    using Ixrano.Taldanex.LogFramework;

    #endregion

    /// <summary>
    /// Interaction logic for ProgressBar.xaml
    /// </summary>
    public partial class ProgressBar : Window
    {
        /// <summary>
        /// Registered as a dependency property with a default of None, so it can be bound in XAML;
        /// set through the ProgressImage property or SetProgressImage.
        /// </summary>
        public static readonly DependencyProperty ProgressImageProperty =
            DependencyProperty.Register(
                "ProgressImage",
                typeof(ProgressImageEnum),
                typeof(ProgressBar),
                new PropertyMetadata(ProgressImageEnum.None));

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressBar"/> class.
        /// </summary>
        public ProgressBar()
        {
            InitializeComponent();
            // The window is its own data context, so bindings in its XAML resolve against its own
            // properties.
            DataContext = this;
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressBar"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        public ProgressBar(string title)
        {
            InitializeComponent();
            Title = title;
            DataContext = this;

            try
            {
                // With an owner, the CenterOwner placement from XAML centres the window over the
                // active window; without one it falls back to the centre of the screen.
                Window owner = Utils.ActiveWindow();
                if (owner != null)
                {
                    Owner = owner;
                }
                else
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    Owner = null;
                }
            }
            catch (Exception e)
            {
                // A failure while finding an owner is logged and the window is built without one
                // instead of failing.
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(
                    "Failed to initialize progress bar: " + Utils.GetCompleteExceptionInfo(e));

                Owner = null;
            }

            Initialize();
        }

        private void Initialize()
        {
            // Every instance starts not closeable and indeterminate until SetProgress is first
            // called.
            IsCloseable = false;
            _progressBar.IsIndeterminate = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is closeable.
        /// </summary>
        public bool IsCloseable
        {
            get
            {
                return WindowBehaviours.GetCanClose(this);
            }

            set
            {
                // From another thread the value is set through Dispatcher.Invoke, which waits
                // until the UI thread has applied it.
                if (Dispatcher.Thread == System.Threading.Thread.CurrentThread)
                {
                    WindowBehaviours.SetCanClose(this, value);
                }
                else
                {
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => WindowBehaviours.SetCanClose(this, value)));
                }
            }
        }

        /// <summary>
        /// Gets or sets the progress image.
        /// </summary>
        /// <value>The progress image.</value>
        public ProgressImageEnum ProgressImage
        {
            get
            {
                return (ProgressImageEnum)GetValue(ProgressImageProperty);
            }

            set
            {
                SetValue(ProgressImageProperty, value);
            }
        }

        /// <summary>
        /// Sets the progress.
        /// </summary>
        /// <param name="progress">The progress.</param>
        public void SetProgress(int progress)
        {
            // Leaves indeterminate mode for good; the XAML range is 0 to 100 and WPF coerces
            // values outside it, so 150 shows as full.
            _progressBar.IsIndeterminate = false;
            _progressBar.Value = progress;
        }

        /// <summary>
        /// Sets the progress label.
        /// </summary>
        /// <param name="text">The text.</param>
        public void SetProgressLabel(string text)
        {
            _progressLabel.Text = text;
            // The label is collapsed in XAML until the first text is set, and stays visible
            // afterwards.
            _progressLabel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Sets the progress label.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="progress">The progress.</param>
        public void SetProgressLabel(string text, int progress)
        {
            SetProgress(progress);
            SetProgressLabel(text);
        }

        /// <summary>
        /// Sets the progress image.
        /// </summary>
        /// <param name="progressImage">The progress image.</param>
        public void SetProgressImage(ProgressImageEnum progressImage)
        {
            ProgressImage = progressImage;
        }

        /// <summary>
        /// Gets or sets OkButtonVisibility
        /// </summary>
        public Visibility OkButtonVisibility
        {
            get
            {
                return OkButton.Visibility;
            }
            set
            {
                // The OK button is collapsed in XAML; callers reveal it through this property.
                OkButton.Visibility = value;
            }
        }

        /// <summary>
        /// On OkButton_clicked
        /// </summary>
        private void OkButtonClicked(object sender, RoutedEventArgs e)
        {
            WindowExtensions.ForceClose(this);
        }
    }
}
