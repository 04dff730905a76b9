/*
 * Describes one introduction period. It starts at the given time's Sop and ends at the next time's
 * Sop when there is one. Its introduced complete number is the starting time's ECU reference.
 */
using Ixrano.RALSAVIA.Infrastructure.Logic.Product;
using Ixrano.RALSAVIA.Infrastructure.Resource.Product;

namespace Ixrano.RALSAVIA.Application.ViewModels.SelectVehicle
{
    public class IntroductionTimeViewModel
    {
        public IntroductionTimeViewModel(IIntroductionTime startOfIntroductionTime, IIntroductionTime endOfIntroductionTime)
        {
            // startOfIntroductionTime must not be null, because its Sop and EcuReference are read
            // without a check.
            this.StartOfIntroductionTime = startOfIntroductionTime.Sop;

            // With no following time, EndOfIntroductionTime stays null; VehicleGenerationViewModel
            // passes null for the last entry.
            if (endOfIntroductionTime != null)
            {
                this.EndOfIntroductionTime = endOfIntroductionTime.Sop;
            }

            this.IntroducedCompleteNumber = startOfIntroductionTime.EcuReference;
        }

        public uint? StartOfIntroductionTime { get; internal set; }

        public uint? EndOfIntroductionTime { get; internal set; }

        public string IntroducedCompleteNumber { get; internal set; }
    }
}
