using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixrano.Units.Interface;

namespace Ixrano.Units
{
    /// <summary>
    /// A set of units, each a public property of the system's class. Derived systems add units as
    /// properties; the units with an <see cref="IdAttribute"/> can be encoded by the repository.
    /// </summary>
    public abstract class UnitSystem
    {
        private static readonly ConcurrentDictionary<Type, PropertyInfo[]> UnitProperties = new ConcurrentDictionary<Type, PropertyInfo[]>();

        [ThreadStatic]
        private static bool _resolvingSymbol;

        private IReadOnlyList<Unit> _units;

        protected UnitSystem(byte id, string name)
        {
            Id = id;
            Name = name;
        }

        public byte Id { get; }

        public string Name { get; }

        [Id(0)]
        public BaseUnit Dimensionless => BaseUnit.Parse(this, PhysicalQuantity.Dimensionless, "[-]");

        /// <summary>
        /// Percentage has no base unit of its own: a percent is 1/100 and a promille 1/1000.
        /// </summary>
        [Id(111)]
        public Unit Percent => new Unit(this, "%", PhysicalQuantity.Percentage, new Fraction(1, 100), 0);

        [Id(112)]
        public Unit Promille => Percent.Parse("[‰]", new Fraction(1, 10));

        /// <summary>
        /// All units of the system, one per unit property.
        /// </summary>
        public IEnumerable<Unit> Units => _units ??= GetUnitProperties().Select(p => (Unit)p.GetValue(this)).ToList();

        public IEnumerable<Unit> GetUnits(PhysicalQuantity physicalQuantity) => Units.Where(u => u.PhysicalQuantity == physicalQuantity);

        public bool TryGetUnit(string name, out Unit unit)
        {
            unit = Units.FirstOrDefault(u => u.Name == name);
            return unit != null;
        }

        /// <summary>
        /// Finds the unit named by a symbol while a unit is parsed: base units first, then the other
        /// units. A unit whose own parsing needs a symbol lookup is skipped while a lookup is running,
        /// so a unit never waits on itself.
        /// </summary>
        internal Unit ResolveSymbol(string symbol)
        {
            var properties = GetUnitProperties();
            var baseUnit = properties
                .Where(p => typeof(BaseUnit).IsAssignableFrom(p.PropertyType))
                .Select(p => (Unit)p.GetValue(this))
                .FirstOrDefault(u => u.Name == symbol);
            if (baseUnit != null || _resolvingSymbol)
            {
                return baseUnit;
            }

            _resolvingSymbol = true;
            try
            {
                foreach (var property in properties.Where(p => !typeof(BaseUnit).IsAssignableFrom(p.PropertyType)))
                {
                    Unit unit;
                    try
                    {
                        unit = (Unit)property.GetValue(this);
                    }
                    catch (TargetInvocationException)
                    {
                        continue;
                    }

                    if (unit.Name == symbol)
                    {
                        return unit;
                    }
                }

                return null;
            }
            finally
            {
                _resolvingSymbol = false;
            }
        }

        private PropertyInfo[] GetUnitProperties() =>
            UnitProperties.GetOrAdd(GetType(), type => type
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => typeof(Unit).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0)
                .ToArray());

        public override string ToString() => Name;
    }
}
