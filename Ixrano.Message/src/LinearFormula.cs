/*
 * Pairs a Numerator with a Denominator as a ComputationalMethod. A null denominator becomes a new
 * Denominator with constant 1, while a null numerator is stored as given.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
	[Serializable]
	public class LinearFormula : ComputationalMethod
	{
		[DataMember] public Numerator Numerator { get; set; }
		[DataMember] public Denominator Denominator { get; set; }

		public LinearFormula(Numerator numerator, Denominator denominator = null)
		{
			Numerator = numerator;
			Denominator = denominator ?? new Denominator();
		}
	}
}
