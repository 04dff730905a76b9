/*
 * Maps a Range to a text with an optional inverse internal value. The constructor requires a
 * non-null Range and leaves HasInverseInternalValue at false.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
	[Serializable]
	public class TextTableInterval
	{
		[DataMember]
		public String Text { get; set; }
		[DataMember]
		public Boolean HasInverseInternalValue { get; set; }
		[DataMember]
		public TypedValue InverseInternalValue { get; set; }
		[DataMember]
		public Range Range { get; set; }

		public TextTableInterval(
			String text,
			TypedValue inverseInternalValue,
			Range range)
		{
			Text = text;
			InverseInternalValue = inverseInternalValue;
			Range = range ?? throw new ArgumentNullException(nameof(range));
		}
	}
}
