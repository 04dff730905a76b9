/*
 * A Boolean lookup ComputationalMethod: a non-empty list of BooleanInterval entries, a default
 * value, and a flag that marks whether a default exists.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
	[Serializable]
	public class BooleanTable : ComputationalMethod
	{
		[DataMember] public Boolean DefaultIntervalValue { get; set; }
		[DataMember] public Boolean HasDefaultInterval { get; set; }
		[DataMember] public List<BooleanInterval> Intervals { get; set; }

		public BooleanTable(Boolean defaultIntervalValue, Boolean hasDefaultInterval, List<BooleanInterval> intervals)
		{
			// Only the constructor enforces a non-null, non-empty list; the public Intervals
			// setter performs no check.
			if (intervals == null)
			{
				throw new ArgumentNullException(nameof(intervals));
			}
			if (intervals.Count == 0)
			{
				throw new ArgumentException("Value cannot be an empty collection.", nameof(intervals));
			}

			DefaultIntervalValue = defaultIntervalValue;
			HasDefaultInterval = hasDefaultInterval;
			Intervals = intervals;
		}
	}
}
