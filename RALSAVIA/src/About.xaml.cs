namespace Ixrano.RALSAVIA.Application
{
    using System.Windows;

    using Ixrano.RALSAVIA.Infrastructure.Configuration;

    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About
    {
        /// <summary>
        /// Constructor for About.
        /// </summary>
        public About()
        {
            this.InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// Gets the current version of the application.
        /// </summary>
        public string Version
        {
            // Reads the configuration on every get with no caching here, so the value reflects
            // whatever ConfigurationManager.Configuration holds at that time.
            get { return ConfigurationManager.Configuration.Version; }
        }

        /// <summary>
        /// Gets the copyright text for the application.
        /// </summary>
        public string CopyrightText
        {
            get
            {
                return ConfigurationManager.Configuration.CopyrightText;
            }
        }

        /// <summary>
        /// Button click event handler, closes the window.
        /// </summary>
        /// <param name="sender">Object that calls this method</param>
        /// <param name="e">Click event argument</param>
        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
