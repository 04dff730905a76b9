/*
 * One end of a Range; Range treats Closed as inclusive, Infinite as unbounded, other types as
 * exclusive.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
	[Serializable]
	public class Limit
	{
		[DataMember] public LimitType Type { get; set; }
		[DataMember] public TypedValue LimitValue { get; set; }

		public Limit(LimitType type, TypedValue limitValue)
		{
			Type = type;
			LimitValue = limitValue;
		}
	}
}
