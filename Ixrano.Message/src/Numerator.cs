/*
 * The coefficient and constant of a LinearFormula numerator, defaulting to 1 and 0 when omitted.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
	[Serializable]
	public class Numerator
	{
		[DataMember]
		public Double Coefficient { get; set; }
		[DataMember]
		public Double Constant { get; set; }

		public Numerator(Double coefficient = 1, Double constant = 0)
		{
			Coefficient = coefficient;
			Constant = constant;
		}
	}
}
