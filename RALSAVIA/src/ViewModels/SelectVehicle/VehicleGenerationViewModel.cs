/*
 * Wraps a vehicle generation and turns its ordered introduction times into periods that each end
 * where the next one begins. It then selects the first period.
 */
using System.Collections.Generic;
using Ixrano.RALSAVIA.Infrastructure.Logic.Product;
using IIntroductionTime = Ixrano.RALSAVIA.Infrastructure.Resource.Product.IIntroductionTime;

namespace Ixrano.RALSAVIA.Application.ViewModels.SelectVehicle
{
    public class VehicleGenerationViewModel
    {
        private readonly IVehicleGeneration _vehicleGeneration;

        public VehicleGenerationViewModel(IVehicleGeneration vehicleGeneration)
        {
            this._vehicleGeneration = vehicleGeneration;
            // The field supplies Name and the list built below, while the settable
            // VehicleGeneration property is what SelectVehicleViewModel reads for the product
            // type.
            this.VehicleGeneration = vehicleGeneration;
            this.IntroductionTimes = new List<IntroductionTimeViewModel>();

            // A null generation gives an empty list and no selection. Name and NamePresentation
            // still read through the field, so they need it to be non-null.
            if (this._vehicleGeneration != null)
            {
                // Example: times with Sop 100, 200 and 300 give the periods 100–200, 200–300 and
                // 300 with no end.
                for(var i=0; i<this._vehicleGeneration.IntroductionTimes.Count; i++)
                {
                    var introductionTime = this._vehicleGeneration.IntroductionTimes[i];
                    IIntroductionTime nextIntroductionTime = null;
                    if (i + 1 < this._vehicleGeneration.IntroductionTimes.Count)
                    {
                        nextIntroductionTime = this._vehicleGeneration.IntroductionTimes[i + 1];
                    }

                    this.IntroductionTimes.Add(new IntroductionTimeViewModel(introductionTime, nextIntroductionTime));
                }

                if (this.IntroductionTimes.Count > 0)
                {
                    this.SelectedIntroductionTime = this.IntroductionTimes[0];
                }
            }
        }

        public string Name => this._vehicleGeneration.Name;

        public string NamePresentation => this._vehicleGeneration.NamePresentation;

        public IVehicleGeneration VehicleGeneration { get; set; }

        public List<IntroductionTimeViewModel> IntroductionTimes { get; set; }

        public IntroductionTimeViewModel SelectedIntroductionTime { get; set; }
    }
}
