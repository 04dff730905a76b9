/*
 * The control unit a project is made for: its product type and the configuration package of the
 * resource data that describes its I/O, operators, error codes and units.
 */
using Ixrano.RALSAVIA.Infrastructure;
using System.Collections.Generic;
using Ixrano.RALSAVIA.Infrastructure.Resource;
using Ixrano.RALSAVIA.Logic.ExpansionUnits;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Logic.Product
{
    public abstract class ProductBase
    {
        protected ProductBase(ProductType productType, string completeNumber, IConfigurationPackage configurationPackage)
        {
            ProductType = productType;
            CompleteNumber = completeNumber;
            ConfigurationPackage = configurationPackage;
        }

        public ProductType ProductType { get; }

        public string CompleteNumber { get; }

        public IConfigurationPackage ConfigurationPackage { get; }

        /// <summary>The toolbox tree of the master unit's hardware (null when the resource data has none).</summary>
        public HierArchicalCategory MasterHardwareTree { get; set; }

        public HierArchicalCategory SignalTree { get; set; }

        public HierArchicalCategory SwitchTree { get; set; }

        /// <summary>The expansion units the product may be fitted with.</summary>
        public List<ExpansionUnit> ExpansionUnits { get; } = new List<ExpansionUnit>();
    }
}
