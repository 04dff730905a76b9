/*
 * The main window, which hosts a single content object in MainRegion. After the content first
 * renders, ApplyMode is called if that content is a LogicProgUserControl.
 */
using System;

namespace Ixrano.RALSAVIA.Application
{
    /// <summary>
    /// Interaction logic for Shell.xaml
    /// </summary>
    public partial class Shell
    {
        public Shell() {
            InitializeComponent();
            ContentRendered += ShellContentRendered;
        }

        void ShellContentRendered(object sender, EventArgs e) {
            if (MainRegion.Content is LogicProgUserControl) {
                (MainRegion.Content as LogicProgUserControl).ApplyMode();
            }
        }

        public void SetContent(object content) {
            // Content passed before initialization is dropped, not queued.
            if (IsInitialized) {
                MainRegion.Content = content;
            }
        }
    }
}
