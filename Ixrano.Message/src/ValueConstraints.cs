/*
 * Holds an optional valid range and a list of Constraints; a null list becomes an empty one. None
 * is a single shared instance with a null range and an empty list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
	[Serializable]
	public class ValueConstraints
	{
		public static readonly ValueConstraints None = new ValueConstraints(null, new List<Constraint>());

		[DataMember] public Range ValidRange { get; set; }
		[DataMember] public List<Constraint> Constraints { get; set; }

		public ValueConstraints(Range validRange, List<Constraint> constraints)
		{
			ValidRange = validRange;
			Constraints = constraints ?? new List<Constraint>();
		}
	}
}
