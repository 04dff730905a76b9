/*
 * A serializable entry that maps a Range to a Boolean result, with an optional inverse internal
 * value. The constructor rejects a null Range but accepts a null inverse value even when the flag
 * is true.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
	[Serializable]
	public class BooleanInterval
	{
		[DataMember] public Boolean Value { get; set; }
		[DataMember] public Range Range { get; set; }
		[DataMember] public Boolean HasInverseInternalValue { get; set; }
		[DataMember] public TypedValue InverseInternalValue { get; set; }

		public BooleanInterval(Boolean value, Range range, Boolean hasInverseInternalValue = false, TypedValue inverseInternalValue = null)
		{
			Value = value;
			Range = range ?? throw new ArgumentNullException(nameof(range));
			HasInverseInternalValue = hasInverseInternalValue;
			InverseInternalValue = inverseInternalValue;
		}
	}
}
