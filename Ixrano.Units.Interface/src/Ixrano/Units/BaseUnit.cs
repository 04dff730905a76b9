using Ixrano.Units.Interface;

namespace Ixrano.Units
{
    /// <summary>
    /// The unit a physical quantity is measured in within a unit system: factor 1 and offset 0.
    /// </summary>
    public class BaseUnit : Unit
    {
        private BaseUnit(UnitSystem unitSystem, string name, PhysicalQuantity physicalQuantity)
            : base(unitSystem, name, physicalQuantity, 1, 0)
        {
        }

        public static BaseUnit Parse(UnitSystem unitSystem, PhysicalQuantity physicalQuantity, string expression)
        {
            return new BaseUnit(unitSystem, FormatName(ParseTerms(expression)), physicalQuantity);
        }
    }
}
