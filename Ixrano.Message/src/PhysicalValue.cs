/*
 * A named value that pairs a TypedValue with a Validity and an optional Unit, using equality over
 * all four members. After construction only Validity can change, and only from inside the
 * assembly.
 */
using System;
using System.Collections.Generic;
using Ixrano.Units;

namespace Ixrano.Message
{
	public class PhysicalValue : IEquatable<PhysicalValue>
	{
		public String Name { get; }
		public TypedValue TypedValue { get; }
		public Validity Validity { get; internal set; }
		public Unit Unit { get; }

		public PhysicalValue(String name, TypedValue typedValue, Validity validity = Validity.Valid, Unit unit = null)
		{
			Name = name;
			TypedValue = typedValue;
			Validity = validity;
			Unit = unit;
		}

		public override String ToString()
			=> $"Name: \"{Name}\" Value: {{{TypedValue}}}{(Unit != null ? $" Unit: {Unit}" : "")}";

		public override Boolean Equals(Object obj)
		{
			if (obj is PhysicalValue value) return Equals(value);
			return false;
		}

		public Boolean Equals(PhysicalValue other)
		{
			return other != null &&
			       Name.Equals(other.Name) &&
			       TypedValue.Equals(other.TypedValue) &&
			       Validity == other.Validity &&
			       Unit == other.Unit;
		}

		/// <summary>
		/// Combines the member hashes with a multiply-and-add pattern. A null Name, TypedValue or
		/// Unit contributes 0, and the products wrap on overflow in an unchecked context.
		/// </summary>
		public override Int32 GetHashCode()
		{
			var hashCode = 298107060;
			hashCode = hashCode * -1521134295 + EqualityComparer<String>.Default.GetHashCode(Name);
			hashCode = hashCode * -1521134295 + EqualityComparer<TypedValue>.Default.GetHashCode(TypedValue);
			hashCode = hashCode * -1521134295 + EqualityComparer<Unit>.Default.GetHashCode(Unit);
			hashCode = hashCode * -1521134295 + Validity.GetHashCode();
			return hashCode;
		}
	}
}
