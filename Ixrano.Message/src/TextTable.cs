/*
 * A text lookup ComputationalMethod: a non-empty list of TextTableInterval entries, a default
 * text, and a flag that marks whether the default is present.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
	[Serializable]
	public class TextTable : ComputationalMethod
	{
		[DataMember]
		public List<TextTableInterval> Intervals { get; private set; }
		[DataMember]
		public Boolean HasDefaultInterval { get; set; }
		[DataMember]
		public String DefaultIntervalText { get; set; }

		public TextTable(
			String defaultIntervalText,
			Boolean hasDefaultInterval,
			List<TextTableInterval> intervals)
		{
			// Unlike BooleanTable, Intervals has a private setter, so after construction the list
			// can be edited in place but not replaced from outside.
			if (intervals == null)
			{
				throw new ArgumentNullException(nameof(intervals));
			}
			if (intervals.Count == 0)
			{
				throw new ArgumentException("Value cannot be an empty collection.", nameof(intervals));
			}

			DefaultIntervalText = defaultIntervalText;
			HasDefaultInterval = hasDefaultInterval;
			Intervals = intervals;
		}
	}
}
