/*
 * Checks Manager's queries of vehicle generations and control-unit introduction times against the
 * resource data set. The resource framework is pointed at that data set through
 * DataSourceProperties first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic;
using Ixrano.Taldanex.ResourceFramework;
using ResourceFramework;
using Xunit;

namespace RALSAVIA.Logic.Tests
{
    /// <summary>
    /// Resource framework settings: data set RALSAVIA under the data folder, with no increment
    /// paths.
    /// </summary>
    internal class DataSourceProperties : IResourceFrameworkConfigurationProperties
    {
        public string DataSource { get; set; } = "RALSAVIA";
        public string DataSourceRootPath { get; set; } = "data";
        public List<string> DataIncrementRootPaths { get; set; }
    }

    // The logic entry point on the shipped resource data set (011/data/RALSAVIA).
    public class ManagerTests
    {
        /// <summary>
        /// xUnit constructs the class once per test, so the static Factory.Properties is set before
        /// every test that reads Manager.Instance.
        /// </summary>
        public ManagerTests()
        {
            Factory.Properties = new DataSourceProperties();
        }

        [Fact]
        public void VehicleGenerationsCarryTheirProductAndIntroductionTimes()
        {
            var generations = Manager.Instance.GetVehicleGenerations();
            Assert.Equal(new[] { "G1", "G2" }, generations.Select(g => g.Name));
            Assert.All(generations, g => Assert.Equal("Truck", g.Product.FpcExecution));
            // G1's introduction times list their two control-unit references in this order.
            Assert.Equal(new[] { "1500001", "2000001" }, generations[0].IntroductionTimes.Select(t => t.EcuReference));
        }

        [Theory]
        [InlineData("2000001", 201001u)]
        [InlineData("2000002", 201001u)] // an identical ECU is found through its master
        [InlineData("2500001", 201601u)]
        public void IntroductionTimeOfAControlUnit(string completeNumber, uint sop)
        {
            // The Sop of the found introduction time must equal the expected value for each
            // complete number.
            Assert.Equal(sop, Manager.Instance.GetIntroductionTime(ProductType.Truck, completeNumber).Sop);
        }

        [Fact]
        public void UnknownControlUnitHasNoIntroductionTime()
        {
            // An unknown complete number gives null rather than throwing.
            Assert.Null(Manager.Instance.GetIntroductionTime(ProductType.Truck, "9999999"));
        }
    }
}
