/*
 * Shows the contents of one library directory in four bound lists: all items, logic diagrams,
 * signal definitions and folders. Each refresh saves the root path to settings, scans the
 * directory on a background task and refills the lists on the UI dispatcher. A newer refresh
 * cancels an older one through a shared CancellationTokenSource. A FileSystemWatcher on the root
 * path triggers a refresh when the directory changes. Commands let the user go up a level, pick a
 * root in a folder dialog, open a folder or import the selected file into the project.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Ixrano.RALSAVIA.Application.Interfaces;
using Ixrano.RALSAVIA.Application.ViewModels.DialogServices;
using Ixrano.RALSAVIA.Application.Properties;
using Ixrano.Taldanex.LogFramework;
using Ixrano.Taldanex.MVVMFramework.Command;
using Ixrano.Taldanex.MVVMFramework.ViewModel;

namespace Ixrano.RALSAVIA.Application.ViewModels.Library
{
    public class LibraryViewModel : ViewModelBase
    {
        /// <summary>
        /// Becomes true when a refresh starts and is cleared only by the continuation of a refresh
        /// that was not cancelled.
        /// </summary>
        private Boolean _isUpdating;
        private String _libraryRootPath;
        private ICommand _updateCommand;
        private ICommand _importCommand;
        private ICommand _chooseRootPathCommand;
        private ICommand _navigateUpwardsCommand;
        /// <summary>
        /// Created on the first path that exists and then only pointed at new paths.
        /// </summary>
        private FileSystemWatcher _fileSystemWatcher;
        /// <summary>
        /// Belongs to the latest refresh; cancelling it tells older scans to discard their results.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        internal LibraryViewModel(IImportToProject importToProject,
                                  IDialogServices dialogServices)
        {
            AllLibraryItems = new ObservableCollection<LibraryItemViewModel>();
            BicldLibraryItems = new ObservableCollection<LibraryItemViewModel>();
            BicsdLibraryItems = new ObservableCollection<LibraryItemViewModel>();
            Folders = new ObservableCollection<LibraryItemViewModel>();

            ImportToProject = importToProject;
            DialogServices = dialogServices;

            // Restores the root path from the last session; the setter also points the watcher at
            // it when the directory exists.
            LibraryRootPath = Settings.Default.LibraryRootPath;
            if (String.IsNullOrEmpty(LibraryRootPath))
            {
                // With no saved path, the default is a RALSAVIA folder inside the user's Documents
                // folder, whether or not it exists yet.
                var defaultLibraryrootPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                LibraryRootPath = Path.Combine(defaultLibraryrootPath, "RALSAVIA");
            }

            // This first refresh also writes the chosen root path back to settings.
            UpdateLibraryItems();

            ChangeFileSystemWatcherPath(LibraryRootPath);
        }

        #region Properties

        public String LibraryRootPath
        {
            get => _libraryRootPath;
            // Each assignment moves the file watcher but does not refresh the lists, so every
            // caller here calls UpdateLibraryItems afterwards.
            set
            {
                _libraryRootPath = value;
                OnPropertyChanged(() => LibraryRootPath);

                ChangeFileSystemWatcherPath(_libraryRootPath);
            }
        }

        public IImportToProject ImportToProject { get; }
        public IDialogServices DialogServices { get; }

        public Boolean IsUpdating
        {
            get => _isUpdating;
            set
            {
                _isUpdating = value;
                OnPropertyChanged(() => IsUpdating);
            }
        }

        /// <summary>
        /// Folders go into every list, while diagrams and signal definitions go only into their own
        /// filtered list and AllLibraryItems.
        /// </summary>
        public ObservableCollection<LibraryItemViewModel> AllLibraryItems { get; set; }
        public ObservableCollection<LibraryItemViewModel> BicldLibraryItems { get; set; }
        public ObservableCollection<LibraryItemViewModel> BicsdLibraryItems { get; set; }
        public ObservableCollection<LibraryItemViewModel> Folders { get; set; }
        /// <summary>
        /// Read by PerformActionCommand; when it is null the action does nothing.
        /// </summary>
        public LibraryItemViewModel SelectedItem { get; set; }

        #endregion

        #region Commands

        /// <summary>
        /// Each command is created on first access and cached in its field; all of them can always
        /// execute.
        /// </summary>
        public ICommand UpdateCommand =>
            _updateCommand ?? (_updateCommand = new RelayCommand(param => UpdateLibraryItems(), param => true));

        public ICommand NavigateUpwardsCommand => _navigateUpwardsCommand ??
            (_navigateUpwardsCommand =
                new RelayCommand(param => NavigateUpwards(), param => true));

        public ICommand PerformActionCommand => _importCommand ??
            (_importCommand =
                new RelayCommand(param => PerformActionOnSelectedLibraryItem(), param => true));

        public ICommand SelectRootPathCommand => _chooseRootPathCommand ?? (_chooseRootPathCommand =
            new RelayCommand(param => ChangeSelectedRootPath(), param => true));

        #endregion

        #region Private Methods

        /// <summary>
        /// Saves the root path, cancels any scan still running, then scans on a worker task and
        /// publishes the results through the dispatcher.
        /// </summary>
        private void UpdateLibraryItems()
        {
            IsUpdating = true;
            Settings.Default.LibraryRootPath = LibraryRootPath;
            Settings.Default.Save();

            // Cancelling the previous source makes an older scan stop early and skip publishing,
            // so a slow scan of an old folder cannot overwrite newer lists.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();
            // Kept in a local so the task and its continuation check this refresh's token, not
            // whatever source the field holds later.
            var cancellationToken = _cancellationTokenSource.Token;

            Task.Factory.StartNew(() =>
                  {
                      // The root path is read when the task runs, not when the refresh was
                      // requested.
                      var rootPath = LibraryRootPath;
                      var libraryItems = GetLibraryItems(rootPath, cancellationToken);

                      // A cancelled scan returns before anything touches the bound collections.
                      if (cancellationToken.IsCancellationRequested)
                      {
                          return;
                      }

                      // The collections are bound to the view, so they are cleared and refilled on
                      // the UI thread.
                      System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                      {
                          AllLibraryItems.Clear();
                          BicldLibraryItems.Clear();
                          BicsdLibraryItems.Clear();
                          Folders.Clear();

                          // Example: a folder A with d.bicld and s.bicsd gives All = A, d, s;
                          // Bicld = A, d; Bicsd = A, s; Folders = A.
                          foreach (var libItem in libraryItems)
                          {
                              AllLibraryItems.Add(libItem);
                              switch (libItem.LibraryItemType)
                              {
                                  case LibraryItemType.Folder:
                                      BicldLibraryItems.Add(libItem);
                                      BicsdLibraryItems.Add(libItem);
                                      Folders.Add(libItem);
                                      break;
                                  case LibraryItemType.LogicDiagram:
                                      BicldLibraryItems.Add(libItem);
                                      break;
                                  case LibraryItemType.SignalDefinition:
                                      BicsdLibraryItems.Add(libItem);
                                      break;
                              }
                          }
                      }));
                  })
                  .ContinueWith(task =>
                  {
                      // Runs after the scan however it ended, and is queued after the publishing
                      // callback, so the flag clears after the lists are refilled. A cancelled
                      // refresh leaves IsUpdating to the newer one.
                      System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                      {
                          if (cancellationToken.IsCancellationRequested)
                          {
                              return;
                          }

                          IsUpdating = false;
                      }));
                  });
        }

        private void ChangeFileSystemWatcherPath(String path)
        {
            try
            {
                // A path that does not exist leaves the watcher as it was, still watching the
                // previous directory if it had one.
                if (!Directory.Exists(path))
                {
                    return;
                }


                if (_fileSystemWatcher == null)
                {
                    // Watches only the top level of the directory, because IncludeSubdirectories
                    // keeps its default of false. It reports writes and file or folder name
                    // changes.
                    _fileSystemWatcher = new FileSystemWatcher()
                    {
                        Path = path,
                        NotifyFilter = NotifyFilters.LastWrite
                                     | NotifyFilters.FileName
                                     | NotifyFilters.DirectoryName,
                        Filter = "*.*"
                    };
                    // Watcher events arrive on a worker thread, so the refresh is sent to the UI
                    // dispatcher.
                    FileSystemEventHandler onLibraryChanged = (sender, args) =>
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(UpdateLibraryItems));
                    _fileSystemWatcher.Changed += onLibraryChanged;
                    _fileSystemWatcher.Created += onLibraryChanged;
                    _fileSystemWatcher.Deleted += onLibraryChanged;
                    // Renamed uses its own delegate type, so a lambda forwards the event to the
                    // shared handler.
                    _fileSystemWatcher.Renamed += (sender, args) => onLibraryChanged(sender, args);
                }

                _fileSystemWatcher.EnableRaisingEvents = true;
                _fileSystemWatcher.Path = path;
            }
            catch (Exception e)
            {
                // Failures are only written to the developer log; the view shows no error.
                LogHandlerFactory.CommonLogHandler.WriteDeveloperLogEvent($"Error in file system watcher when trying to watch directory: {path} {e.Message}");
            }
        }

        /// <summary>
        /// Moves the root one level up and lists it. For example, C:\Lib\Sub becomes C:\Lib.
        /// </summary>
        private void NavigateUpwards()
        {
            try
            {
                var libraryRootPathInfo = new DirectoryInfo(LibraryRootPath);
                var upwardsDirectory = libraryRootPathInfo.Parent;

                // At a drive root Parent is null, and the root path stays unchanged.
                if (upwardsDirectory == null)
                {
                    return;
                }

                LibraryRootPath = upwardsDirectory.FullName;
                UpdateLibraryItems();
            }
            catch (Exception e)
            {
                // An invalid root path makes DirectoryInfo throw, which ends up here.
                LogHandlerFactory.CommonLogHandler.WriteDeveloperLogEvent($"Unable to navigate up. {e.Message}");
            }
        }

        private void PerformActionOnSelectedLibraryItem()
        {
            if (SelectedItem == null)
            {
                return;
            }

            // Files are passed to the import service by their full path, while a folder becomes
            // the new root and is listed.
            switch (SelectedItem.LibraryItemType)
            {
                case LibraryItemType.LogicDiagram:
                    ImportToProject.ImportLogicDiagramToProject(SelectedItem.FullPath);
                    break;
                case LibraryItemType.SignalDefinition:
                    ImportToProject.ImportSignalDefinitionsToProject(SelectedItem.FullPath);
                    break;
                case LibraryItemType.Folder:
                    LibraryRootPath = SelectedItem.FullPath;
                    UpdateLibraryItems();
                    break;
                case LibraryItemType.Project:
                    ImportToProject.ImportProjectToProject(SelectedItem.FullPath);
                    break;
            }
        }

        private void ChangeSelectedRootPath()
        {
            // If the dialog is cancelled, the current root is kept and no refresh happens.
            if (DialogServices.BrowseForDirectory(LibraryRootPath, out String newPath))
            {
                LibraryRootPath = newPath;
                UpdateLibraryItems();
            }
        }

        /// <summary>
        /// Returns folders first, then .bicld and .bicsd files, each group sorted by display text;
        /// other extensions are ignored. Cancellation returns an empty list.
        /// </summary>
        private IEnumerable<LibraryItemViewModel> GetLibraryItems(String rootPath,
                                                                  CancellationToken cancellationToken)
        {
            var libraryItems = new List<LibraryItemViewModel>();
            try
            {
                if (Directory.Exists(rootPath))
                {
                    var files = Directory.GetFiles(rootPath);
                    // diagrams collects both logic diagrams and signal definitions, so they sort
                    // together as one group.
                    var diagrams = new List<LibraryItemViewModel>();
                    var directories = new List<LibraryItemViewModel>();
                    foreach (var file in files)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return new List<LibraryItemViewModel>();
                        }

                        // Holds the extension with its dot; for example, Plan.BICLD gives
                        // ".BICLD", which matches after lower-casing.
                        var fileInfo = Path.GetExtension(file);

                        if (fileInfo != null)
                        {
                            if (fileInfo.ToLowerInvariant().Equals(".bicld"))
                            {
                                var filename = Path.GetFileNameWithoutExtension(file);
                                // Only logic diagrams get a description, read from the file
                                // through the project handler.
                                var descriptionFromProject = ProjectHandler.Instance.GetProjectDescription(file);
                                diagrams.Add(new LibraryItemViewModel(file, filename, LibraryItemType.LogicDiagram, descriptionFromProject));
                            }
                            else if (fileInfo.ToLowerInvariant()
                                             .Equals(".bicsd"))
                            {
                                var filename = Path.GetFileNameWithoutExtension(file);
                                diagrams.Add(new LibraryItemViewModel(file, filename, LibraryItemType.SignalDefinition));
                            }
                        }
                    }

                    foreach (var folder in Directory.GetDirectories(rootPath))
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return new List<LibraryItemViewModel>();
                        }

                        var directoryInfo = new DirectoryInfo(folder);
                        directories.Add(new LibraryItemViewModel(folder, directoryInfo.Name, LibraryItemType.Folder));
                    }

                    diagrams.Sort();
                    directories.Sort();

                    // Results are added only after both scans succeed, so any exception leaves the
                    // returned list empty.
                    libraryItems.AddRange(directories);
                    libraryItems.AddRange(diagrams);
                }
            }
            catch (Exception e)
            {
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent($"Failed to get library items from library path: {LibraryRootPath} {e.Message}");
            }

            return libraryItems;
        }

        #endregion
    }
}
