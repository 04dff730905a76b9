/*
 * A start-up window that binds to itself and builds its mode list only once it has loaded. The
 * do-not-show check box writes the inverse of its value into the ShowStartUpDialog application
 * setting.
 */
using System.Windows;
using Ixrano.RALSAVIA.Application.ViewModels.Mode;
using Ixrano.RALSAVIA.Application.Properties;

namespace Ixrano.RALSAVIA.Application
{
    /// <summary>
    /// Interaction logic for SelectStartModeWindow.xaml
    /// </summary>
    public partial class SelectStartModeWindow
    {
        public SelectStartModeWindow()
        {
            InitializeComponent();
            DataContext = this;

            Loaded += SelectStartModeWindow_Loaded;
        }

        void SelectStartModeWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ModeListViewModel = new ModeListViewModel();
            // The window raises no change notification, so the binding is refreshed to show the list.
            DataContext = null;
            DataContext = this;
        }

        private bool _doNotShowStartUpDialog;

        /// <summary>
        /// This is null until Loaded fires, so any binding to it shows nothing before then.
        /// </summary>
        public ModeListViewModel ModeListViewModel { get; private set; }

        public bool DoNotShowStartUpDialog
        {
            get { return _doNotShowStartUpDialog; }
            set
            {
                _doNotShowStartUpDialog = value;
                // The setting is stored inverted: ticking the box (true) stores false.
                Settings.Default.ShowStartUpDialog = !_doNotShowStartUpDialog;
            }
        }
    }
}
