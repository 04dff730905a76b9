/*
 * Checks a TypedValue against optional lower and upper Limits. Two AsciiString values are compared
 * ordinally; every other pair of supported types is compared as doubles.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
	[Serializable]
	public class Range
	{
		[DataMember] public Limit LowerLimit { get; set; }
		[DataMember] public Limit UpperLimit { get; set; }

		public Range(Limit lowerLimit, Limit upperLimit)
		{
			LowerLimit = lowerLimit;
			UpperLimit = upperLimit;
		}

		/// <summary>
		/// A null value is never in range, and both limits must pass. Example with lower Closed 0
		/// and upper Open 10: 0 passes (0 &gt;= 0), but 10 fails, because Compare gives 0, times -1
		/// is 0, and an Open limit needs &gt; 0.
		/// </summary>
		public Boolean IsValueWithinRange(TypedValue value)
		{
			if (value == null)
			{
				return false;
			}

			return IsWithin(value, LowerLimit, 1) && IsWithin(value, UpperLimit, -1);
		}

		/// <summary>
		/// A null or infinite limit bounds nothing; sign is 1 for a lower and -1 for an upper limit.
		/// </summary>
		private static Boolean IsWithin(TypedValue value, Limit limit, Int32 sign)
		{
			if (limit == null || limit.Type == LimitType.Infinite)
			{
				return true;
			}

			// Multiplying by sign turns the upper-limit check around: 5 against an upper limit of
			// 10 gives -1 * -1 = 1, so it passes.
			var comparison = Compare(value, limit.LimitValue) * sign;
			return limit.Type == LimitType.Closed ? comparison >= 0 : comparison > 0;
		}

		private static Int32 Compare(TypedValue value, TypedValue limitValue)
		{
			if (value.DataType == DataType.AsciiString && limitValue.DataType == DataType.AsciiString)
			{
				return Math.Sign(String.CompareOrdinal(value.AsAsciiString().Value, limitValue.AsAsciiString().Value));
			}

			return ToDouble(value).CompareTo(ToDouble(limitValue));
		}

		private static Double ToDouble(TypedValue typedValue)
		{
			switch (typedValue.DataType)
			{
				// Booleans become 1 or 0, so true sorts above false.
				case DataType.Boolean: return typedValue.AsBoolean().Value ? 1 : 0;
				case DataType.UInt32: return typedValue.AsUInt32().Value;
				case DataType.Int32: return typedValue.AsInt32().Value;
				case DataType.Float32: return typedValue.AsFloat32().Value;
				case DataType.Float64: return typedValue.AsFloat64().Value;
				default: throw new ArgumentException($"Can't compare a value of data type: {typedValue.DataType} with a range limit.");
			}
		}
	}
}
