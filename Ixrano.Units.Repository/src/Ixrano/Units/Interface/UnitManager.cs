/*
 * Gives the application's views one place to reach the units of the RALSAVIA-SI system: units by
 * property name or by a resource unit definition, the base unit of a quantity, the quantities the
 * system has units for, and the names shown for units and quantities. It sits in the repository
 * assembly because it needs RalsaviaSI, which the Units.Interface assembly cannot reference.
 */
using System.Collections.Generic;
using System.Linq;
using Ixrano.RALSAVIA.Infrastructure.Resource.PhysicalQuantity;
using Ixrano.Units.Repository;

namespace Ixrano.Units.Interface
{
	public static class UnitManager
	{
		public static UnitSystem UnitSystem => UnitRepository.GetUnitSystem<RalsaviaSI>();

		/// <summary>
		/// Each physical quantity the unit system has a unit for, once.
		/// </summary>
		public static IEnumerable<PhysicalQuantity> StandardQuantities => UnitSystem.Units.Select(u => u.PhysicalQuantity).Distinct();

		/// <summary>
		/// The unit held by the unit system property of that name, e.g. "Millivolt", or null.
		/// </summary>
		public static Unit GetUnit(string name)
		{
			var property = UnitSystem.GetType().GetProperty(name);
			return property != null && typeof(Unit).IsAssignableFrom(property.PropertyType) ? (Unit)property.GetValue(UnitSystem) : null;
		}

		/// <summary>
		/// The unit of the unit system with the exponents, factor and offset of a resource unit,
		/// preferring one whose name matches; null when the system has no such unit.
		/// </summary>
		public static Unit GetUnit(IRalsaviaUnit unit)
		{
			if (unit?.PhysicalQuantity == null || unit.FactorDenominator == 0)
			{
				return null;
			}

			var q = unit.PhysicalQuantity;
			var quantity = PhysicalQuantity.Create(q.LengthExponent, q.TimeExponent, q.MassExponent, q.TemperatureExponent,
				q.AmountOfSubstanceExponent, q.ElectricCurrentExponent, q.LuminousIntensityExponent, q.PlaneAngleExponent, q.SolidAngleExponent);
			var factor = new Fraction(unit.FactorNumerator, unit.FactorDenominator);
			var candidates = UnitSystem.Units
				.Where(u => u.PhysicalQuantity.InvariantEquals(quantity) && u.Factor == factor && u.Offset == unit.Offset)
				.ToList();

			return candidates.FirstOrDefault(u => u.Name == unit.NamePresentation || u.Name == unit.Name) ?? candidates.FirstOrDefault();
		}

		public static Unit GetBaseUnit(PhysicalQuantity quantity, UnitSystem unitSystem = null)
		{
			return (unitSystem ?? UnitSystem).GetUnits(quantity).OfType<BaseUnit>().FirstOrDefault();
		}

		public static bool IsPredefined(Unit unit) => unit != null && UnitSystem.Units.Contains(unit);

		public static string GetPresentationName(Unit unit) => unit?.Name;

		public static string GetPresentationName(PhysicalQuantity quantity) => quantity?.ToString();
	}
}
