/*
 * Adds units in the 500 range to everything inherited from SI, under system id 2, each made by
 * scaling an existing unit, so GramPerHour is 1/1000 of KilogramPerHour.
 */
using Ixrano.Units.Interface;

namespace Ixrano.Units.Repository
{
	[UnitSystem(2, "RALSAVIA-SI")]
	public class RalsaviaSI : SI
	{
		public RalsaviaSI(byte id, string name)
			: base(id, name)
		{
		}
		
		[Id(500)]
		public Unit MetresPerHour => KilometresPerHour.Parse("[m]*[h,-1]", new Fraction(1, 1000));

		[Id(501)]
		public Unit ThousandthOfADegreeCelcius => Celcius.Parse("[°C/1000]", new Fraction(1, 1000));

		[Id(502)]
		public Unit ThousandthOfAnRpm => Rpm.Parse("[rpm/1000]", new Fraction(1, 1000));

		[Id(503)]
		public Unit HundredthOfAPercent => Percent.Parse("[%/100]", new Fraction(1, 100));

		[Id(504)]
		public Unit HundredthOfAHertz => Hertz.Parse("[Hz/100]", new Fraction(1, 100));

		/// <summary>
		/// An hour holds 3600 seconds, so one kg/h is 1/3600 kg/s.
		/// </summary>
		[Id(505)]
		public Unit KilogramPerHour => KilogramPerSecond.Parse("[kg]*[h,-1]", new Fraction(1, 3600));

		[Id(506)]
		public Unit GramPerHour => KilogramPerHour.Parse("[g]*[h,-1]", new Fraction(1, 1000));
	}
}
