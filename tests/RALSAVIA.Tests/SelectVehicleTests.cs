/*
 * Feeds SelectVehicleViewModel hand-built generations to check which introduction it picks and
 * what it reports from it. Introduction and Generation are minimal stubs of the product
 * interfaces: Generation has a fixed name and no product, and Introduction holds only a start
 * value and an ECU reference.
 */
using System.Collections.Generic;
using Ixrano.RALSAVIA.Application.ViewModels.SelectVehicle;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Resource.Product;
using Xunit;
using IVehicleGeneration = Ixrano.RALSAVIA.Infrastructure.Logic.Product.IVehicleGeneration;

namespace RALSAVIA.Tests
{
    // New project (-n): the vehicle chosen in the select-vehicle dialog gives the complete number of the offline configuration.
    public class SelectVehicleTests
    {
        private sealed class Introduction : IIntroductionTime
        {
            public Introduction(uint sop, string ecu) { Sop = sop; EcuReference = ecu; }
            public uint Sop { get; }
            public string EcuReference { get; }
            /// <summary>
            /// Each call returns a new empty list.
            /// </summary>
            public List<IFpc> RequiredFpcs => new List<IFpc>();
        }

        private sealed class Generation : IVehicleGeneration
        {
            public string Name => "G1";
            public string NamePresentation => "Generation 1";
            public List<IIntroductionTime> IntroductionTimes { get; } = new List<IIntroductionTime>();
            /// <summary>
            /// With no product, the view model is expected to report ProductType.None.
            /// </summary>
            public IProduct Product => null;
        }

        [Fact]
        public void FirstGenerationAndIntroductionGiveCompleteNumber()
        {
            var generation = new Generation();
            generation.IntroductionTimes.Add(new Introduction(1801, "2000001"));
            generation.IntroductionTimes.Add(new Introduction(2004, "2500001"));

            var viewModel = new SelectVehicleViewModel(new[] { generation });

            var times = viewModel.SelectedVehicleGeneration.IntroductionTimes;
            // Each introduction ends where the next one starts: 1801 runs until 2004, and the last
            // one, 2004, has no end.
            Assert.Equal(1801u, times[0].StartOfIntroductionTime);
            Assert.Equal(2004u, times[0].EndOfIntroductionTime);
            Assert.Null(times[1].EndOfIntroductionTime);
            // The complete number is the ECU reference of the first introduction of the selected,
            // first generation.
            Assert.Equal("2000001", viewModel.GetIntroducedCompleteNumber());
            Assert.Equal(ProductType.None, viewModel.GetProductType());
        }

        [Fact]
        public void NoGenerationsGiveNoCompleteNumber()
        {
            var viewModel = new SelectVehicleViewModel(new List<IVehicleGeneration>());
            // With no generations, there is no number (null) and the product type is None.
            Assert.Null(viewModel.GetIntroducedCompleteNumber());
            Assert.Equal(ProductType.None, viewModel.GetProductType());
        }
    }
}
