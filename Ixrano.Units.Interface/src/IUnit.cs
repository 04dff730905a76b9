/*
 * Describes a unit by name, physical quantity, fraction factor and integer offset.
 */
namespace Ixrano.Units.Interface
{
    public interface IUnit
    {
        string Name { get; }
        PhysicalQuantity PhysicalQuantity { get; }
        Fraction Factor { get; }
        int Offset { get; }
    }
}
