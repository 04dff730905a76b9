/*
 * Wraps the Windows Forms folder browser behind IDialogServices. The dialog starts at rootPath
 * only when that directory exists, and the Boolean result tells whether the user confirmed a
 * folder.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Ixrano.RALSAVIA.Application.ViewModels.DialogServices
{
    class DialogServices : IDialogServices
    {
        public Boolean BrowseForDirectory(String rootPath, out String selectedDirectory)
        {
            // Set first, so the out value is an empty string, not null, whenever the method
            // returns false.
            selectedDirectory = String.Empty;

            if (!Directory.Exists(rootPath))
            {
                // A start path that does not exist is cleared, so the dialog is never pointed at a
                // missing folder.
                rootPath = null;
            }

            using (var browserDialog = new FolderBrowserDialog { SelectedPath = rootPath })
            {
                var result = browserDialog.ShowDialog();

                if (result != DialogResult.OK)
                {
                    return false;
                }

                selectedDirectory = browserDialog.SelectedPath;
                return true;
            }
        }
    }
}
