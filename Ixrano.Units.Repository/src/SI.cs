/*
 * Defines the metric unit system with id 1 as read-only properties, each tagged with a numeric id
 * that UnitRepository reads by reflection and turns into unit codes. Base units at ids 1 to 32 are
 * tied to a physical quantity, prefixed units at 50 to 73 are scaled from the system itself, and
 * units from 100 up are derived from another property of this class. Every property is
 * expression-bodied, so each access parses a new unit instead of returning a stored one.
 */
using System.Collections.Concurrent;
using Ixrano.Units.Interface;
using static Ixrano.Units.Interface.PhysicalQuantity;

namespace Ixrano.Units.Repository
{
	/// <summary>
	/// The id and name given here are what UnitSystemFactory passes to the constructor, and the id
	/// becomes the second byte of every encoded unit.
	/// </summary>
	[UnitSystem(1, "SI")]
	public class SI : UnitSystem
	{
		/// <summary>
		/// Keeps the (byte, string) signature because UnitSystemFactory creates instances through
		/// Activator with exactly these arguments, and RalsaviaSI passes them on here.
		/// </summary>
		public SI(byte id, string name)
			: base(id, name)
		{
		}
		
		#region Base units

		/// <summary>
		/// Symbols sit in brackets, with an exponent after a comma and parts joined by '*', as in
		/// "[m,2]" for SquareMetre and "[m]*[s,-1]" for MetresPerSecond.
		/// </summary>
		[Id(1)]
		public BaseUnit Metre => BaseUnit.Parse(this, Length, "[m]");

		[Id(2)]
		public BaseUnit Second => BaseUnit.Parse(this, Time, "[s]");

		[Id(3)]
		public BaseUnit Kilogram => BaseUnit.Parse(this, Mass, "[kg]");

		[Id(4)]
		public BaseUnit Kelvin => BaseUnit.Parse(this, Temperature, "[K]");

		[Id(5)]
		public BaseUnit Mol => BaseUnit.Parse(this, AmountOfSubstance, "[mol]");

		[Id(6)]
		public BaseUnit Ampere => BaseUnit.Parse(this, ElectricCurrent, "[A]");

		[Id(7)]
		public BaseUnit Candela => BaseUnit.Parse(this, LuminousIntensity, "[cd]");

		[Id(8)]
		public BaseUnit Radian => BaseUnit.Parse(this, PlaneAngle, "[rad]");

		[Id(9)]
		public BaseUnit Steradian => BaseUnit.Parse(this, SolidAngle, "[sr]");

		[Id(10)]
		public BaseUnit Hertz => BaseUnit.Parse(this, Frequency, "[Hz]");

		[Id(11)]
		public BaseUnit Watt => BaseUnit.Parse(this, Power, "[W]");

		[Id(12)]
		public BaseUnit Coloumb => BaseUnit.Parse(this, Charge, "[C]");

		[Id(13)]
		public BaseUnit Volt => BaseUnit.Parse(this, Voltage, "[V]");

		[Id(14)]
		public BaseUnit Farad => BaseUnit.Parse(this, Capacitance, "[F]");

		[Id(15)]
		public BaseUnit Ohm => BaseUnit.Parse(this, Resistance, "[Ω]");

		[Id(16)]
		public BaseUnit Siemen => BaseUnit.Parse(this, Conductance, "[S]");

		[Id(17)]
		public BaseUnit Weber => BaseUnit.Parse(this, MagneticFlux, "[Wb]");

		[Id(18)]
		public BaseUnit Tesla => BaseUnit.Parse(this, MagneticFluxDensity, "[T]");

		[Id(19)]
		public BaseUnit Henry => BaseUnit.Parse(this, Inductance, "[H]");

		[Id(20)]
		public BaseUnit Lumen => BaseUnit.Parse(this, LuminousFlux, "[lm]");

		[Id(21)]
		public BaseUnit Lux => BaseUnit.Parse(this, Illuminance, "[lx]");

		[Id(22)]
		public BaseUnit Katal => BaseUnit.Parse(this, CatalyticActivity, "[kat]");

		[Id(23)]
		public BaseUnit SquareMetre => BaseUnit.Parse(this, Area, "[m,2]");

		[Id(24)]
		public BaseUnit CubicMetre => BaseUnit.Parse(this, Volume, "[m,3]");

		[Id(25)]
		public BaseUnit MetresPerSecond => BaseUnit.Parse(this, Velocity, "[m]*[s,-1]");

		[Id(26)]
		public BaseUnit Pascal => BaseUnit.Parse(this, Pressure, "[Pa]");

		[Id(27)]
		public BaseUnit Joule => BaseUnit.Parse(this, Energy, "[J]");

		[Id(28)]
		public BaseUnit Newton => BaseUnit.Parse(this, Force, "[N]");

		[Id(29)]
		public BaseUnit MetresPerSecondSquared => BaseUnit.Parse(this, Acceleration, "[m]*[s,-2]");

		[Id(30)]
		public BaseUnit Rpm => BaseUnit.Parse(this, Rotation, "[rpm]");

		[Id(31)]
		public BaseUnit KilogramPerSecond => BaseUnit.Parse(this, MassFlow, "[kg]*[s,-1]");

		/// <summary>
		/// The property shares its name with the quantity imported from PhysicalQuantity, so inside
		/// the class the bare name means this property and the quantity has to be qualified.
		/// </summary>
		[Id(32)]
		public BaseUnit Torque => BaseUnit.Parse(this, PhysicalQuantity.Torque, "[Nm]");

		#endregion

		#region General units
		[Id(50)]
		public Unit Millisecond => Unit.Parse(this, "[m,s]", new Fraction(1, 1000));

		[Id(51)]
		public Unit Millimetre => Unit.Parse(this, "[m,m]", new Fraction(1, 1000));

		[Id(52)]
		public Unit Centimetre => Unit.Parse(this, "[c,m]", new Fraction(1, 100));

		[Id(53)]
		public Unit Decimetre => Unit.Parse(this, "[d,m]", new Fraction(1, 10));
		
		[Id(54)]
		public Unit Kilometre => Unit.Parse(this, "[k,m]", 1000);

		[Id(55)]
		public Unit Millivolt => Unit.Parse(this, "[m,V]", new Fraction(1, 1000));

		[Id(56)]
		public Unit Kilovolt => Unit.Parse(this, "[k,V]", 1000);

		[Id(57)]
		public Unit Milliampere => Unit.Parse(this, "[m,A]", new Fraction(1, 1000));

		[Id(58)]
		public Unit Kiloampere => Unit.Parse(this, "[k,A]", 1000);

		[Id(59)]
		public Unit Milliohm => Unit.Parse(this, "[m,Ω]", new Fraction(1, 1000));

		[Id(60)]
		public Unit Kiloohm => Unit.Parse(this, "[k,Ω]", 1000);

		/// <summary>
		/// The prefix is squared along with the metre: (1/100)^2 gives 1/10000, and for
		/// CubicCentimetre (1/100)^3 gives 1/1000000.
		/// </summary>
		[Id(61)]
		public Unit SquareCentimetre => Unit.Parse(this, "[c,m,2]", new Fraction(1, 10000));

		[Id(62)]
		public Unit CubicCentimetre => Unit.Parse(this, "[c,m,3]", new Fraction(1, 1000000));

		/// <summary>
		/// One km/h is 1000 m over 3600 s, which reduces to 5/18 of a metre per second.
		/// </summary>
		[Id(63)]
		public Unit KilometresPerHour => Unit.Parse(this, "[k,m]*[h,-1]", new Fraction(5, 18));

		[Id(64)]
		public Unit Millijoule => Unit.Parse(this, "[m,J]", new Fraction(1, 1000));

		[Id(65)]
		public Unit Kilojoule => Unit.Parse(this, "[k,J]", 1000);

		[Id(66)]
		public Unit Kilopascal => Unit.Parse(this, "[k,Pa]", 1000);

		[Id(67)]
		public Unit Millinewton => Unit.Parse(this, "[m,N]", new Fraction(1, 1000));

		[Id(68)]
		public Unit Kilonewton => Unit.Parse(this, "[k,N]", 1000);

		[Id(69)]
		public Unit Milliwatt => Unit.Parse(this, "[m,W]", new Fraction(1, 1000));

		[Id(70)]
		public Unit Kilowatt => Unit.Parse(this, "[k,W]", 1000);

		[Id(71)]
		public Unit SquareDecimetre => Unit.Parse(this, "[d,m,2]", new Fraction(1, 100));

		[Id(72)]
		public Unit CubicDecimetre => Unit.Parse(this, "[d,m,3]", new Fraction(1, 1000));

		[Id(73)]
		public Unit Centiohm => Unit.Parse(this, "[c,Ω]", new Fraction(1, 100));

		#endregion

		#region Composite units

		/// <summary>
		/// Built from Kelvin with a factor of 1 and a further value of 273.
		/// </summary>
		[Id(100)]
		public Unit Celcius => Kelvin.Parse("[°C]", 1, 273);

		[Id(101)]
		public Unit Minute => Second.Parse("[min]", 60);

		[Id(102)]
		public Unit Hour => Second.Parse("[h]", 3600);

		/// <summary>
		/// Parsed from CubicDecimetre with no factor. Id 103 is left unassigned; ids need only be
		/// unique within a system for DecodeUnit to find a single match.
		/// </summary>
		[Id(104)]
		public Unit Litre => CubicDecimetre.Parse("[l]");

		/// <summary>
		/// Kilogram is the starting unit here, so a milligram is 1/1000000 of it, not 1/1000.
		/// </summary>
		[Id(105)]
		public Unit Milligram => Kilogram.Parse("[m,g]", new Fraction(1, 1000000));

		[Id(106)]
		public Unit Gram => Kilogram.Parse("[g]", new Fraction(1, 1000));

		[Id(107)]
		public Unit Hectogram => Kilogram.Parse("[h,g]", new Fraction(1, 10));

		[Id(108)]
		public Unit Tonne => Kilogram.Parse("[t]", 1000);

		[Id(109)]
		public Unit Horsepower => Watt.Parse("[hp]", 746);

		/// <summary>
		/// Uses the Torque property, not the quantity: a decimetre is 1/10 metre, so one Ndm is
		/// 1/10 Nm.
		/// </summary>
		[Id(110)]
		public Unit NewtonDeciMeter => Torque.Parse("[Ndm]", new Fraction(1, 10));
		#endregion
	}
}
