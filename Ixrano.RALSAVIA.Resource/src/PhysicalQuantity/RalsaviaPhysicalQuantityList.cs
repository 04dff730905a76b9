/*
 * Builds an in-memory model of physical quantities and units from tree nodes. Each physical
 * quantity list gathers its PhysicalQuantity children by name. Each unit system gathers its Unit
 * children, and each unit resolves its quantity through a list name and a quantity name. Because
 * of that lookup, every list a unit refers to must already be built and passed in before the unit
 * system is constructed. Children keep a reference back to the object that created them.
 */
using System.Collections.Generic;
using System.Linq;
using Ixrano.RALSAVIA.Infrastructure.Resource.PhysicalQuantity;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource.PhysicalQuantity
{
    internal class RalsaviaPhysicalQuantityList : IRalsaviaPhysicalQuantityList
    {
        public RalsaviaPhysicalQuantityList(IPLC plc)
        {
            // A ToLong result with no value becomes 0, and the long is then narrowed to int.
            Id = (int)plc.GetAttribute("ID").ToLong().GetValueOrDefault();
            Name = plc.GetAttribute("Name").ToString();
            // Only children of type PhysicalQuantity are kept, and a duplicate Name makes
            // ToDictionary throw. `this` is handed over before PhysicalQuantities is assigned, so
            // a quantity must not read it during its own construction.
            PhysicalQuantities = plc.Children
                .Where(p => p.Type == "PhysicalQuantity")
                .Select(p => new RalsaviaPhysicalQuantity(p, this))
                .Cast<IRalsaviaPhysicalQuantity>()
                .ToDictionary(x => x.Name, x => x);
        }

        public int Id { get; }

        public string Name { get; }

        public IReadOnlyDictionary<string, IRalsaviaPhysicalQuantity> PhysicalQuantities { get; }
    }

    internal class RalsaviaUnitSystem : IRalsaviaUnitSystem
    {
        /// <summary>
        /// physicalQuantities is keyed by list name, and each unit below indexes it directly.
        /// </summary>
        public RalsaviaUnitSystem(IPLC plc,
            IReadOnlyDictionary<string, IRalsaviaPhysicalQuantityList> physicalQuantities)
        {
            Id = (int)plc.GetAttribute("ID").ToLong().GetValueOrDefault();
            Name = plc.GetAttribute("Name").ToString();
            // When the NamePresentation lookup yields null, the plain Name is shown instead.
            NamePresentation = plc.GetAttribute("NamePresentation")?.ToString() ?? Name;
            // Only Unit children are kept, and a duplicate unit Name throws.
            Units = plc.Children
                .Where(p => p.Type == "Unit")
                .Select(x => new RalsaviaUnit(x, physicalQuantities, this))
                .Cast<IRalsaviaUnit>()
                .ToDictionary(x => x.Name, x => x);
        }

        public int Id { get; }

        public string Name { get; }

        public string NamePresentation { get; }

        public IReadOnlyDictionary<string, IRalsaviaUnit> Units { get; }
    }

    internal class RalsaviaPhysicalQuantity : IRalsaviaPhysicalQuantity
    {
        /// <summary>
        /// Reads every field eagerly, so later reads never touch the node again.
        /// </summary>
        internal RalsaviaPhysicalQuantity(IPLC plc, IRalsaviaPhysicalQuantityList physicalQuantityList)
        {
            Plc = plc;
            Id = (int)Plc.GetAttribute("ID").ToLong().GetValueOrDefault();
            Name = Plc.GetAttribute("Name").ToString();
            NamePresentation = Plc.GetAttribute("NamePresentation")?.ToString() ?? Name;
            PhysicalQuantityList = physicalQuantityList;
            // The exponents together describe the quantity's dimension, and a missing one counts
            // as 0. For example, a velocity would carry LengthExponent 1 and TimeExponent -1, with
            // all the others 0.
            LengthExponent = (int)Plc.GetAttribute("LengthExponent").ToLong().GetValueOrDefault();
            TimeExponent = (int)Plc.GetAttribute("TimeExponent").ToLong().GetValueOrDefault();
            MassExponent = (int)Plc.GetAttribute("MassExponent").ToLong().GetValueOrDefault();
            AmountOfSubstanceExponent = (int)Plc.GetAttribute("AmountOfSubstanceExponent").ToLong().GetValueOrDefault();
            ElectricCurrentExponent = (int)Plc.GetAttribute("ElectricCurrentExponent").ToLong().GetValueOrDefault();
            LuminousIntensityExponent = (int)Plc.GetAttribute("LuminousIntensityExponent").ToLong().GetValueOrDefault();
            PlaneAngleExponent = (int)Plc.GetAttribute("PlaneAngleExponent").ToLong().GetValueOrDefault();
            SolidAngleExponent = (int)Plc.GetAttribute("SolidAngleExponent").ToLong().GetValueOrDefault();
            TemperatureExponent = (int)Plc.GetAttribute("TemperatureExponent").ToLong().GetValueOrDefault();
        }

        public int Id { get; }

        public string Name { get; }

        public string NamePresentation { get; }

        public IRalsaviaPhysicalQuantityList PhysicalQuantityList { get; }

        public int LengthExponent { get; }

        public int TimeExponent { get; }

        public int MassExponent { get; }

        public int AmountOfSubstanceExponent { get; }

        public int ElectricCurrentExponent { get; }

        public int LuminousIntensityExponent { get; }

        public int PlaneAngleExponent { get; }

        public int SolidAngleExponent { get; }

        public int TemperatureExponent { get; }

        private IPLC Plc { get; }
    }

    internal class RalsaviaUnit : IRalsaviaUnit
    {
        public IPLC Plc { get; }

        internal RalsaviaUnit(IPLC plc,
            IReadOnlyDictionary<string, IRalsaviaPhysicalQuantityList> physicalQuantities,
            IRalsaviaUnitSystem system)
        {
            Plc = plc;
            Id = (int)plc.GetAttribute("ID").ToLong().GetValueOrDefault();
            Name = Plc.GetAttribute("Name").ToString();
            NamePresentation = Plc.GetAttribute("NamePresentation")?.ToString() ?? Name;
            // This is a two-step lookup. For example, PhysicalQuantityList "L" and
            // PhysicalQuantity "Length" give physicalQuantities["L"].PhysicalQuantities["Length"].
            // If either name is absent, a KeyNotFoundException is thrown.
            PhysicalQuantity = physicalQuantities[Plc.GetAttribute("PhysicalQuantityList").ToString()].PhysicalQuantities[
                Plc.GetAttribute("PhysicalQuantity").ToString()];
            UnitSystem = system;
            // When absent, Definition falls back to an empty string, while ScommName below stays
            // null.
            Definition = Plc.GetAttribute("Definition")?.ToString() ?? string.Empty;
            ScommName = Plc.GetAttribute("ScommName")?.ToString();
            // Factors and Offset are whole numbers, and a missing one becomes 0.
            FactorNumerator = (int)plc.GetAttribute("FactorNumerator").ToLong().GetValueOrDefault();
            FactorDenominator = (int)plc.GetAttribute("FactorDenominator").ToLong().GetValueOrDefault();
            Offset = (int)plc.GetAttribute("Offset").ToLong().GetValueOrDefault();
        }

        public int Id { get; }

        public string Name { get; }

        public string NamePresentation { get; }

        public IRalsaviaPhysicalQuantity PhysicalQuantity { get; }

        public IRalsaviaUnitSystem UnitSystem { get; }

        public string Definition { get; }

        public string ScommName { get; }

        public int FactorNumerator { get; }

        public int FactorDenominator { get; }

        public int Offset { get; }
    }
}
