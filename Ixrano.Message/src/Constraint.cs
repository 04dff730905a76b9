/*
 * Pairs a required Range with a Validity; a null range throws ArgumentNullException at
 * construction.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
	[Serializable]
	public class Constraint
	{
		[DataMember] public Range Range { get; set; }
		[DataMember] public Validity Validity { get; set; }

		public Constraint(Range range, Validity validity)
		{
			Range = range ?? throw new ArgumentNullException(nameof(range));
			Validity = validity;
		}
	}
}
