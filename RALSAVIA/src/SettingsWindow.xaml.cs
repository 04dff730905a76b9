/*
 * A settings window for the start-up dialog flag, the interface language and a preferred unit for
 * each physical quantity. On Loaded it reads the current values, sizes itself from the screen and
 * builds the unit choices, seeding _defaultUnits with base units. Combo box changes overwrite
 * _defaultUnits. OK writes the start-up flag and saves the settings. If a different locale was
 * picked, it asks to restart and, on Yes, stores the language and shuts the application down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ixrano.RALSAVIA.Application.Properties;
using Ixrano.RALSAVIA.Infrastructure.Configuration;
using Ixrano.RALSAVIA.Infrastructure.Resource;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.PresentationFramework;
using Ixrano.RALSAVIA.Resource;
using Ixrano.Units;
using Ixrano.Units.Interface;
using ExtendedMessageBoxButton = Ixrano.RALSAVIA.PresentationFramework.ExtendedMessageBoxButton;
using ExtendedMessageBoxImage = Ixrano.RALSAVIA.PresentationFramework.ExtendedMessageBoxImage;
using ExtendedMessageBoxResult = Ixrano.RALSAVIA.PresentationFramework.ExtendedMessageBoxResult;
using ScrollViewer = System.Windows.Controls.ScrollViewer;

namespace Ixrano.RALSAVIA.Application
{
    public partial class SettingsWindow
    {
        public SettingsWindow()
        {
            InitializeComponent();

            UnitSettings = new List<UnitSelection>();

            Loaded += SettingsWindowLoaded;
        }

        /// <summary>
        /// This maps each standard quantity to its chosen unit. Add throws if the same quantity is
        /// added twice.
        /// </summary>
        private readonly Dictionary<PhysicalQuantity, Unit> _defaultUnits = new Dictionary<PhysicalQuantity, Unit>();

        private void SettingsWindowLoaded(object sender, RoutedEventArgs e)
        {
            ShowStartUpDialog = Settings.Default.ShowStartUpDialog;

            Locales = ResourceFactory.ResourceManager.GetLocales();
            // SelectedLocale stays null when no locale name matches the configured language, and
            // OkButtonClick then skips the restart prompt.
            SelectedLocale = Locales.FirstOrDefault(l => l.Name == ConfigurationManager.Configuration.Language);

            Width = SystemParameters.PrimaryScreenWidth/2;
            // For example, a 1920 by 1080 screen gives a window of 960 by 560.
            Height = SystemParameters.PrimaryScreenHeight/2 + 20;
            // Manual sizing keeps the explicit width and height from being replaced by the
            // content's size.
            SizeToContent = SizeToContent.Manual;

            foreach (var quantity in UnitManager.StandardQuantities.OrderBy(x => UnitManager.GetPresentationName(x)))
            {                
                var options = new List<DbOption>();
                var units = UnitManager.UnitSystem.GetUnits(quantity);
                var baseUnit = UnitManager.GetBaseUnit(quantity);
                _defaultUnits.Add(quantity, baseUnit);

                // n numbers the options in ascending factor order, so each OptionId equals its
                // index in Options. sel ends as the base unit's index, or 0 if the base unit is
                // not listed. For example, factors 0.001, 1 and 1000 with a base factor of 1 give
                // ids 0, 1 and 2 and sel 1.
                var n = 0;
                var sel = 0;

                foreach (var unit in units.OrderBy(x => x.Factor))
                {
                    options.Add(new DbOption {Unit = unit, OptionId = n });
                    if (unit == baseUnit)
                    {
                        sel = n;
                    }
                    n++;
                }

                UnitSettings.Add(new UnitSelection { QuantityName = UnitManager.GetPresentationName(quantity), SelectedOption = sel, Options = options });
            }

            // The data context is set only after the lists are filled, because a plain List raises
            // no change notification.
            DataContext = this;
        }
        /// <summary>
        /// Each instance is one row of the unit table: the quantity's display name, its unit
        /// options and the index of the selected option.
        /// </summary>
        public class UnitSelection : INotifyPropertyChanged
        {
            private int _selectedOption = 0;
            public string QuantityName { get; set; }
            public int SelectedOption { get { return _selectedOption; } set { if (_selectedOption != value) { _selectedOption = value; } } }
            public List<DbOption> Options { get; set; }

            private void OnPropertyChanged(string prop)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }

        public class DbOption
        {
            public int OptionId { get; set; }
            public string UnitName { get { return UnitManager.GetPresentationName(Unit); } }
            public Unit Unit { get; set; }
        }

        public bool ShowStartUpDialog { get; set; }

        public IReadOnlyList<ILocale> Locales { get; private set; }

        public ILocale SelectedLocale { get; set; }

        public bool RDMode {
            get { return RalsaviaManager.Instance.Configuration.RDMode; }
        }

        public List<UnitSelection> UnitSettings { get; set; }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = (ScrollViewer)sender;
            // Delta is positive when the wheel rolls away from the user, so subtracting it scrolls
            // up. Marking the event handled stops it from reaching child controls.
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }

        private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Only a single newly selected option is taken, and the quantity key comes from the
            // unit itself.
            if (e.AddedItems?.Count == 1)
            {
                if (e.AddedItems[0] is DbOption dbOption)
                {
                    _defaultUnits[dbOption.Unit.PhysicalQuantity] = dbOption.Unit;
                }
            }
        }
        
        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            Settings.Default.ShowStartUpDialog = ShowStartUpDialog;

            RalsaviaManager.Instance.SaveSettings();

            // Switching the language needs a restart.
            if (SelectedLocale != null && !SelectedLocale.Name.Equals(ConfigurationManager.Configuration.Language))
            {
                if (ExtendedMessageBox.SafeShow(GetResourceText("RALSAVIAMustRestartText"),
                        GetResourceText("RALSAVIAMustRestartHeader"), ExtendedMessageBoxButton.YesNo,
                        ExtendedMessageBoxImage.Information) == ExtendedMessageBoxResult.Yes)
                {
                    var language = SelectedLocale.Name;
                    // Both the global and the per-configuration language are set before shutdown.
                    ConfigurationManager.GlobalConfiguration.RalsaviaLanguage = language;
                    ConfigurationManager.Configuration.Language = language;
                    System.Windows.Application.Current.Shutdown();
                }
            }
            else
            {
                Close();
            }
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private string GetResourceText(string id)
        {
            return Utils.GetText(id);
        }
    }
}
