/*
 * Backs a vehicle selection dialog. It wraps each vehicle generation, selects the first one, and
 * offers a command that sets JobDone to true once a generation with an introduction time is
 * selected. The getters return the selected period's complete number and a product type derived
 * from the generation's FPC execution. They fall back to null or ProductType.None when any link in
 * that chain is missing.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Logic.Product;
using Ixrano.RALSAVIA.Logic.Product;
using Ixrano.Taldanex.MVVMFramework.Command;
using Ixrano.Taldanex.MVVMFramework.ViewModel;

namespace Ixrano.RALSAVIA.Application.ViewModels.SelectVehicle
{
    public class SelectVehicleViewModel : ViewModelBase
    {
        private ICommand _jobDoneCommand;
        /// <summary>
        /// Null until the command runs, and only ever set to true.
        /// </summary>
        private bool? _jobDone;
        private VehicleGenerationViewModel _selectedVehicleGeneration;

        public SelectVehicleViewModel(IEnumerable<IVehicleGeneration> vehicleGenerations)
        {
            this.VehicleGenerations = new List<VehicleGenerationViewModel>();

            // A null sequence leaves the list empty and nothing selected, so CanCloseDialog stays
            // false.
            if (vehicleGenerations != null)
            {
                foreach (var vehicleGeneration in vehicleGenerations)
                {
                    this.VehicleGenerations.Add(new VehicleGenerationViewModel(vehicleGeneration));
                }

                if (this.VehicleGenerations.Count > 0)
                {
                    // Selecting the first generation, which in turn selects its first introduction
                    // time, lets the command run at once whenever data exists.
                    this.SelectedVehicleGeneration = this.VehicleGenerations[0];
                }
            }
        }

        #region Properties

        /// <summary>
        /// Can execute only while both a generation and one of its introduction times are selected.
        /// </summary>
        public ICommand JobDoneCommand =>
            _jobDoneCommand ?? (_jobDoneCommand =
                new RelayCommand(param => this.CloseSelectVehicleDialog(), param => this.CanCloseDialog()));

        public VehicleGenerationViewModel SelectedVehicleGeneration
        {
            get
            {
                return _selectedVehicleGeneration;
            }

            set
            {
                _selectedVehicleGeneration = value;
                this.OnPropertyChanged(() => this.SelectedVehicleGeneration);
            }
        }

        public List<VehicleGenerationViewModel> VehicleGenerations { get; }

        public bool? JobDone
        {
            get => _jobDone;
            private set
            {
                _jobDone = value;
                this.OnPropertyChanged(() => this.JobDone);
            }
        }

        #endregion

        #region Public Methods

        public string GetIntroducedCompleteNumber()
        {
            // Each link in the chain is checked, so a partly made selection gives null instead of
            // an exception.
            if (this.SelectedVehicleGeneration == null)
                return null;

            if (this.SelectedVehicleGeneration.SelectedIntroductionTime == null)
                return null;

            return this.SelectedVehicleGeneration.SelectedIntroductionTime.IntroducedCompleteNumber;

        }

        public ProductType GetProductType()
        {
            if (this.SelectedVehicleGeneration == null)
                return ProductType.None;

            if (this.SelectedVehicleGeneration.VehicleGeneration == null)
                return ProductType.None;

            if (this.SelectedVehicleGeneration.VehicleGeneration.Product == null)
                return ProductType.None;

            // FpcKnower maps the product's FPC execution to a product type; a new instance is
            // created on each call.
            return new FpcKnower().GetProductTypeForExecution(this.SelectedVehicleGeneration.VehicleGeneration.Product.FpcExecution);

        }

        #endregion

        #region Private Methods

        private bool CanCloseDialog()
        {
            if (this.SelectedVehicleGeneration == null)
            {
                return false;
            }

            if (this.SelectedVehicleGeneration.SelectedIntroductionTime == null)
            {
                return false;
            }

            return true;

        }

        private void CloseSelectVehicleDialog()
        {
            this.JobDone = true;
        }

        #endregion

    }
}
