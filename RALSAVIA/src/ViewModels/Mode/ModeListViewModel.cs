/*
 * Offers the user one entry per ModeToShowUser value and starts the chosen mode. Each entry maps
 * its user-facing value to an Application.Mode. It also decides once, at construction, whether the
 * mode is available. The list reads the online state a single time and passes it to every entry,
 * so later connection changes do not update availability. Choosing an entry hands its mode to the
 * shared ModeHandler and starts it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Ixrano.RALSAVIA.Application.Properties;
using Ixrano.Taldanex.MVVMFramework.Command;
using Ixrano.Taldanex.MVVMFramework.ViewModel;


namespace Ixrano.RALSAVIA.Application.ViewModels.Mode
{
    public class ModeListViewModel
    {
        public ModeListViewModel()
        {
            ModeViewModels = new List<ModeViewModel>();
            var isConnected = RalsaviaManager.Instance.IsStartedOnline;

            foreach (ModeToShowUser mode in Enum.GetValues(typeof(ModeToShowUser)))
            {
                ModeViewModels.Add(new ModeViewModel(mode, isConnected));
            }
        }

        public List<ModeViewModel> ModeViewModels { get; }
    }

    public class ModeViewModel
    {
        private ICommand _chooseModeCommand;
        private readonly bool _isConnected;

        public ModeViewModel(ModeToShowUser mode, bool isConnected)
        {
            ModeToShowUser = mode;
            Mode = ConvertModeToShowUserToMode(mode);
            _isConnected = isConnected;

            IsAvailiable = IsThisModeAvailiable();
        }

        private bool IsThisModeAvailiable()
        {
            var isConnected = _isConnected;
            // Modes are split into online-only and offline-only. Started online, NewBicProject and
            // OpenBicProject are unavailable; started offline, the three ECU program modes are.
            // Default and any unlisted mode are never available.
            switch (Mode)
            {
                case Application.Mode.EditBicProgram:
                    return isConnected;

                case Application.Mode.NewBicProject:
                    return !isConnected;

                case Application.Mode.OpenBicProject:
                    return !isConnected;

                case Application.Mode.WriteProgramToEcu:
                    return isConnected;

                case Application.Mode.UploadBicProgramAndSaveAsFile:
                    return isConnected;

                default:
                    return false;
            }
        }

        public Application.Mode Mode { get; }

        public ModeToShowUser ModeToShowUser { get; }

        public bool IsAvailiable { get; }
        
        private Application.Mode ConvertModeToShowUserToMode(ModeToShowUser mode)
        {
            // Only the two project modes have a mapping; every other user-facing value becomes
            // Default, which the availability check above always rejects.
            switch (mode)
            {
                case ModeToShowUser.NewBicProjectMode:
                    return Application.Mode.NewBicProject;

                case ModeToShowUser.OpenBicProjectMode:
                    return Application.Mode.OpenBicProject;
                
                default:
                    return Application.Mode.Default;

            }
        }

        /// <summary>
        /// The command is created on first access and reused. It ignores its parameter and can
        /// always execute, whatever IsAvailiable says.
        /// </summary>
        public ICommand ChooseModeCommand => _chooseModeCommand ?? (_chooseModeCommand = new RelayCommand(param => ChooseMode(), param => true));

        private void ChooseMode()
        {
            // The handler's mode is assigned first, then StartMode is called on that same shared
            // instance.
            ModeHandler.Instance.Mode = Mode;
            ModeHandler.Instance.StartMode();
        }
    }
}
