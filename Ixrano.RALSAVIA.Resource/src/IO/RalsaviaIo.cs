using Ixrano.RALSAVIA.Infrastructure.Resource;
using Ixrano.RALSAVIA.Infrastructure.Resource.IO;
using Ixrano.RALSAVIA.Infrastructure.Resource.PhysicalQuantity;
using Ixrano.Taldanex.Infrastructure;
using System.Collections.Generic;
using System.Linq;

namespace Ixrano.RALSAVIA.Resource.IO
{
    /// <summary>
    ///     Represents an IO used in RALSAVIA.
    /// </summary>
    internal class RalsaviaIo : IRalsaviaIo
    {
        /// <summary>
        ///     Initializes the properties with values from the structure tree.
        /// </summary>
        internal RalsaviaIo(IPLC plc, IReadOnlyDictionary<string, IRalsaviaUnitSystem> unitSystems)
        {
            Name = plc.GetAttribute("Name").ToString();
            IoRef = plc.GetAttribute("IO").ToString();

            UserFunctions = new List<IUserFunction>();
            UserFunctionsRefs = new List<string>();
            BaseUnit = null;

            if (plc.HasAttribute("ProductVariantCondition"))
            {
                ProductVariantCondition = plc.GetAttribute("ProductVariantCondition").ToString();
            }

            if (plc.HasAttribute("UserFunction"))
            {
                UserFunctionsRefs = plc.GetAttributes("UserFunction")
                    .Select(i => i.ToString())
                    .ToList();
            }

            var pinPlc = plc.Children.FirstOrDefault(p => p.Type == "PhysicalPin");
            if (pinPlc != null)
            {
                PhysicalPin = pinPlc.GetAttribute("NamePresentation").ToString();
            }

            DisplayUnits = plc.Children.Where(p => p.Type == "Unit")
                .Select(p => unitSystems[p.GetAttribute("UnitList").ToString()].Units[p.GetAttribute("UnitName").ToString()])
                .ToList();
        }

        /// <summary>
        ///     Gets the internal name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        ///     Gets the IO reference.
        /// </summary>
        public string IoRef { get; }

        /// <summary>
        /// Gets the IO.
        /// </summary>
        public IIo Io { get; set; }

        /// <summary>
        ///     Gets the physical pin.
        /// </summary>
        public string PhysicalPin { get; }

        /// <summary>
        ///     Gets the base unit used by Statmar.
        /// </summary>
        public IRalsaviaUnit BaseUnit { get; }

        /// <summary>
        ///     Gets the units to display when changing status.
        /// </summary>
        public IReadOnlyList<IRalsaviaUnit> DisplayUnits { get; }

        /// <summary>
        ///     Gets or sets the bookkeeping of which approved RALSAVIA functions use this signal.
        /// </summary>
        public List<IUserFunction> UserFunctions { get; set; }

        /// <summary>
        /// Gets or sets the RALSAVIA Function References that Using this signal.
        /// </summary>
        public List<string> UserFunctionsRefs { get; set; }

        /// <summary>
        /// Gets the product variant condition.
        /// </summary>
        public string ProductVariantCondition { get; }
    }
}
