using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ixrano.Units.Interface;

namespace Ixrano.Units
{
    /// <summary>
    /// A unit of a unit system. A value v in this unit is v * Factor + Offset in the base unit of
    /// its physical quantity. Units are written as bracketed terms joined by '*': "[symbol]",
    /// "[symbol,exponent]", "[prefix,symbol]" or "[prefix,symbol,exponent]", e.g. "[k,m]*[h,-1]"
    /// for km/h. Two units are equal when name, quantity, factor and offset are equal.
    /// </summary>
    public class Unit : IUnit, IEquatable<Unit>
    {
        private static readonly Regex TermPattern = new Regex(@"\[([^\[\]]*)\]");

        protected internal Unit(UnitSystem unitSystem, string name, PhysicalQuantity physicalQuantity, Fraction factor, int offset)
        {
            UnitSystem = unitSystem;
            Name = name;
            PhysicalQuantity = physicalQuantity;
            Factor = factor;
            Offset = offset;
        }

        public string Name { get; }

        public PhysicalQuantity PhysicalQuantity { get; }

        public Fraction Factor { get; }

        public int Offset { get; }

        public UnitSystem UnitSystem { get; }

        public Measure Zero => new Measure(this, 0);

        public Measure One => new Measure(this, 1);

        /// <summary>
        /// Parses a unit of the given system whose quantity follows from the symbols of the
        /// expression, each looked up among the system's units; factor scales it to the base unit.
        /// </summary>
        public static Unit Parse(UnitSystem unitSystem, string expression, Fraction factor)
        {
            var terms = ParseTerms(expression);
            var quantities = terms.Select(t =>
            {
                var unit = unitSystem.ResolveSymbol(t.Symbol)
                           ?? throw new FormatException($"Unknown unit symbol '{t.Symbol}' in {expression}");
                return t.Exponent == 1 ? unit.PhysicalQuantity : unit.PhysicalQuantity ^ t.Exponent;
            }).ToList();

            var quantity = quantities.Count == 1 ? quantities[0] : quantities.Aggregate((q1, q2) => q1 * q2);
            return new Unit(unitSystem, FormatName(terms), quantity, factor, 0);
        }

        /// <summary>
        /// Parses a unit of the same quantity and system as this one: a value v in the new unit is
        /// v * factor + offset in this unit.
        /// </summary>
        public Unit Parse(string expression) => Parse(expression, 1, 0);

        public Unit Parse(string expression, Fraction factor, int offset = 0)
        {
            return new Unit(UnitSystem, FormatName(ParseTerms(expression)), PhysicalQuantity, Factor * factor, (int)(Factor * offset) + Offset);
        }

        protected static IReadOnlyList<(string Prefix, string Symbol, int Exponent)> ParseTerms(string expression)
        {
            var matches = TermPattern.Matches(expression ?? "");
            if (matches.Count == 0 || string.Join("*", matches.Select(m => m.Value)) != expression)
            {
                throw new FormatException($"Invalid unit expression: {expression}");
            }

            return matches.Select(m =>
            {
                var parts = m.Groups[1].Value.Split(',');
                var term = parts.Length switch
                {
                    1 => ("", parts[0], 1),
                    2 when int.TryParse(parts[1], out var e) => ("", parts[0], e),
                    2 => (parts[0], parts[1], 1),
                    3 when int.TryParse(parts[2], out var e) => (parts[0], parts[1], e),
                    _ => throw new FormatException($"Invalid unit term {m.Value} in {expression}")
                };

                if (term.Item2.Length == 0)
                {
                    throw new FormatException($"Invalid unit term {m.Value} in {expression}");
                }

                return term;
            }).ToList();
        }

        /// <summary>
        /// "[k,m]*[h,-1]" gives "km/h", "[c,m,2]" gives "cm²" and "[s,-1]" gives "1/s".
        /// </summary>
        protected static string FormatName(IEnumerable<(string Prefix, string Symbol, int Exponent)> terms)
        {
            string Power(int e) => e == 1 ? "" : e == 2 ? "²" : e == 3 ? "³" : "^" + e;
            var list = terms.ToList();
            var numerator = string.Join("*", list.Where(t => t.Exponent > 0).Select(t => t.Prefix + t.Symbol + Power(t.Exponent)));
            var denominator = string.Join("*", list.Where(t => t.Exponent < 0).Select(t => t.Prefix + t.Symbol + Power(-t.Exponent)));
            if (denominator.Length == 0) return numerator;
            return (numerator.Length == 0 ? "1" : numerator) + "/" + denominator;
        }

        /// <summary>
        /// The predefined unit of the system that stands for this one: same quantity and offset, and
        /// equal to it by the comparer; this unit itself when the system has none.
        /// </summary>
        public Unit Clean(IComparer<Unit> comparer)
        {
            return UnitSystem?.GetUnits(PhysicalQuantity).FirstOrDefault(u => u.Offset == Offset && comparer.Compare(u, this) == 0) ?? this;
        }

        private static string Wrap(string name) => name.IndexOfAny(new[] { '*', '/' }) >= 0 ? "(" + name + ")" : name;

        #region Operators
        /// <summary>
        /// The product unit; offsets do not carry into products and quotients.
        /// </summary>
        public static Unit operator *(Unit u1, Unit u2) =>
            new Unit(u1.UnitSystem, Wrap(u1.Name) + "*" + Wrap(u2.Name), u1.PhysicalQuantity * u2.PhysicalQuantity, u1.Factor * u2.Factor, 0);

        public static Unit operator /(Unit u1, Unit u2) =>
            new Unit(u1.UnitSystem, Wrap(u1.Name) + "/" + Wrap(u2.Name), u1.PhysicalQuantity / u2.PhysicalQuantity, u1.Factor / u2.Factor, 0);

        public static bool operator ==(Unit u1, Unit u2) => u1?.Equals(u2) ?? u2 is null;

        public static bool operator !=(Unit u1, Unit u2) => !(u1 == u2);
        #endregion Operators

        public bool Equals(Unit other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null) return false;

            return Name == other.Name && Factor == other.Factor && Offset == other.Offset && PhysicalQuantity == other.PhysicalQuantity;
        }

        public override bool Equals(object obj) => Equals(obj as Unit);

        public override int GetHashCode() => HashCode.Combine(Name, Factor, Offset);

        public override string ToString() => Name;
    }
}
