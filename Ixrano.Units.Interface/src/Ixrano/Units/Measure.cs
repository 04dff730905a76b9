using System;
using System.Linq;
using Ixrano.Units.Interface;

namespace Ixrano.Units
{
    /// <summary>
    /// An exact value in a unit. Sums, differences and comparisons convert the second operand into
    /// the unit of the first, which works only between units of one physical quantity; products and
    /// quotients combine the units.
    /// </summary>
    public class Measure : IEquatable<Measure>, IComparable<Measure>
    {
        public Measure(Unit unit, Fraction value)
        {
            Unit = unit ?? throw new ArgumentNullException(nameof(unit));
            Value = value;
        }

        public Unit Unit { get; }

        public Fraction Value { get; }

        /// <summary>
        /// This measure converted to the given unit: v * Factor + Offset gives the value in the base
        /// unit, from which the target unit's offset and factor are taken back out. A dimensionless
        /// measure is taken as it is in any unit.
        /// </summary>
        public Measure this[Unit unit]
        {
            get
            {
                if (unit is null) throw new ArgumentNullException(nameof(unit));
                if (unit.PhysicalQuantity != Unit.PhysicalQuantity)
                {
                    if (Unit.PhysicalQuantity == PhysicalQuantity.Dimensionless) return new Measure(unit, Value);
                    throw new InvalidOperationException($"Cannot convert {Unit.Name} ({Unit.PhysicalQuantity}) to {unit.Name} ({unit.PhysicalQuantity})");
                }

                if (unit.Factor == Unit.Factor && unit.Offset == Unit.Offset)
                {
                    return new Measure(unit, Value);
                }

                return new Measure(unit, (Value * Unit.Factor + Unit.Offset - unit.Offset) / unit.Factor);
            }
        }

        /// <summary>
        /// This measure in the base unit of its quantity (factor 1, offset 0).
        /// </summary>
        public Measure ToBase()
        {
            var baseUnit = Unit.UnitSystem?.GetUnits(Unit.PhysicalQuantity).OfType<BaseUnit>().FirstOrDefault()
                           ?? new Unit(Unit.UnitSystem, Unit.PhysicalQuantity.ToString(), Unit.PhysicalQuantity, 1, 0);
            return new Measure(baseUnit, Value * Unit.Factor + Unit.Offset);
        }

        #region Conversions
        public static implicit operator Fraction(Measure measure) => measure.Value;

        public static explicit operator int(Measure measure) => (int)measure.Value;

        public static explicit operator double(Measure measure) => (double)measure.Value;

        public static explicit operator decimal(Measure measure) => measure.Value.ToDecimal();
        #endregion Conversions

        #region Operators
        public static Measure operator +(Measure m1, Measure m2) => new Measure(m1.Unit, m1.Value + m2[m1.Unit].Value);

        public static Measure operator -(Measure m1, Measure m2) => new Measure(m1.Unit, m1.Value - m2[m1.Unit].Value);

        public static Measure operator *(Measure m1, Measure m2) => new Measure(m1.Unit * m2.Unit, m1.Value * m2.Value);

        public static Measure operator /(Measure m1, Measure m2) => new Measure(m1.Unit / m2.Unit, m1.Value / m2.Value);

        public static Measure operator *(Fraction factor, Measure measure) => new Measure(measure.Unit, factor * measure.Value);

        public static Measure operator *(Measure measure, Fraction factor) => new Measure(measure.Unit, measure.Value * factor);

        public static bool operator <(Measure m1, Measure m2) => m1.CompareTo(m2) < 0;
        public static bool operator <=(Measure m1, Measure m2) => m1.CompareTo(m2) <= 0;
        public static bool operator >(Measure m1, Measure m2) => m1.CompareTo(m2) > 0;
        public static bool operator >=(Measure m1, Measure m2) => m1.CompareTo(m2) >= 0;

        public static bool operator ==(Measure m1, Measure m2) => m1?.Equals(m2) ?? m2 is null;
        public static bool operator !=(Measure m1, Measure m2) => !(m1 == m2);
        #endregion Operators

        public int CompareTo(Measure other) => Value.CompareTo(other[Unit].Value);

        /// <summary>
        /// Equal when both hold the same amount of one physical quantity, in whichever units.
        /// </summary>
        public bool Equals(Measure other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Unit.PhysicalQuantity != Unit.PhysicalQuantity) return false;

            return Value == other[Unit].Value;
        }

        public override bool Equals(object obj) => Equals(obj as Measure);

        public override int GetHashCode() => (Value * Unit.Factor + Unit.Offset).GetHashCode();

        public override string ToString() => $"{Value.ToDecimal()} {Unit.Name}";
    }
}
