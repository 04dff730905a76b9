/*
 * A tagged value model. The abstract TypedValue carries a DataType tag and TypedValue<T> holds the
 * value itself. Because the generic constructor is internal, outside code gets instances from the
 * static Create methods, each pairing a CLR type with its tag. The As methods recover the generic
 * type from a base reference, and equality covers both tag and value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
    public static class TypedValueCasts
    {
        /// <summary>
        /// Each As method tests the runtime type exactly. A null input, or a value of another T,
        /// throws InvalidCastException naming the value or "null", instead of returning null as a
        /// plain as-cast would.
        /// </summary>
        public static TypedValue<Boolean> AsBoolean(this TypedValue typedValue)
        {
            var tv = typedValue as TypedValue<Boolean>;
            if (!(typedValue is TypedValue<Boolean>))
            {
                throw new InvalidCastException($"Cannot cast typed value: {typedValue?.ToString() ?? "null"} to TypedValue<bool>.");
            }

            return tv;
        }

        public static TypedValue<UInt32> AsUInt32(this TypedValue typedValue)
        {
            var tv = typedValue as TypedValue<UInt32>;
            if (!(typedValue is TypedValue<UInt32>))
            {
                throw new InvalidCastException($"Cannot cast typed value: {typedValue?.ToString() ?? "null"} to TypedValue<uint>.");
            }

            return tv;
        }

        public static TypedValue<Int32> AsInt32(this TypedValue typedValue)
        {
            var tv = typedValue as TypedValue<Int32>;
            if (!(typedValue is TypedValue<Int32>))
            {
                throw new InvalidCastException($"Cannot cast typed value: {typedValue?.ToString() ?? "null"} to TypedValue<int>.");
            }

            return tv;
        }

        public static TypedValue<Single> AsFloat32(this TypedValue typedValue)
        {
            var tv = typedValue as TypedValue<Single>;
            if (!(typedValue is TypedValue<Single>))
            {
                throw new InvalidCastException($"Cannot cast typed value: {typedValue?.ToString() ?? "null"} to TypedValue<float>.");
            }

            return tv;
        }

        public static TypedValue<Double> AsFloat64(this TypedValue typedValue)
        {
            var tv = typedValue as TypedValue<Double>;
            if (!(typedValue is TypedValue<Double>))
            {
                throw new InvalidCastException($"Cannot cast typed value: {typedValue?.ToString() ?? "null"} to TypedValue<double>.");
            }

            return tv;
        }

        /// <summary>
        /// Returns the same instance, so the List&lt;Byte&gt; it exposes is shared; Clone yields an
        /// independent list.
        /// </summary>
        public static TypedValue<List<Byte>> AsByteField(this TypedValue typedValue)
        {
            var tv = typedValue as TypedValue<List<Byte>>;
            if (!(typedValue is TypedValue<List<Byte>>))
            {
                throw new InvalidCastException($"Cannot cast typed value: {typedValue?.ToString() ?? "null"} to TypedValue<List<byte>>.");
            }

            return tv;
        }

        public static TypedValue<String> AsAsciiString(this TypedValue typedValue)
        {
            var tv = typedValue as TypedValue<String>;
            if (!(typedValue is TypedValue<String>))
            {
                throw new InvalidCastException($"Cannot cast typed value: {typedValue?.ToString() ?? "null"} to TypedValue<string>.");
            }

            return tv;
        }
    }


    [Serializable]
    public abstract class TypedValue
    {
        /// <summary>
        /// The internal setter keeps the tag fixed by the Create methods, out of reach of code
        /// outside the assembly.
        /// </summary>
        [DataMember]
        public DataType DataType { get; internal set; }

        /// <summary>
        /// Each factory sets the tag that matches its CLR type; e.g. CreateUInt32(5) gives a
        /// TypedValue&lt;UInt32&gt; tagged DataType.UInt32 whose ToString is "UInt32: 5".
        /// </summary>
        public static TypedValue CreateBoolean(Boolean value) => new TypedValue<Boolean> { DataType = DataType.Boolean, Value = value };
        public static TypedValue CreateUInt32(UInt32 value) => new TypedValue<UInt32> { DataType = DataType.UInt32, Value = value };
        public static TypedValue CreateInt32(Int32 value) => new TypedValue<Int32> { DataType = DataType.Int32, Value = value };
        public static TypedValue CreateFloat32(Single value) => new TypedValue<Single> { DataType = DataType.Float32, Value = value };
        public static TypedValue CreateFloat64(Double value) => new TypedValue<Double> { DataType = DataType.Float64, Value = value };
        /// <summary>
        /// The list is stored by reference, so later changes to the caller's list show through the
        /// value.
        /// </summary>
        public static TypedValue CreateByteField(List<Byte> value) => new TypedValue<List<Byte>> { DataType = DataType.ByteField, Value = value };
        public static TypedValue CreateAsciiString(String value) => new TypedValue<String> { DataType = DataType.AsciiString, Value = value };

        /// <summary>
        /// Byte fields get a new list holding the same bytes; every other type is copied
        /// member-wise, which covers primitives and immutable strings.
        /// </summary>
        public TypedValue Clone()
            => DataType == DataType.ByteField ? CreateByteField(new List<Byte>(this.AsByteField().Value)) : (TypedValue)MemberwiseClone();

        /// <summary>
        /// Compares only the tag. TypedValue&lt;T&gt; reaches this through base.Equals and adds its
        /// own value check.
        /// </summary>
        public override Boolean Equals(Object obj)
            => obj is TypedValue other && DataType == other.DataType;

        public override Int32 GetHashCode()
            => DataType.GetHashCode();
    }

    [Serializable]
    public class TypedValue<T> : TypedValue, IEquatable<TypedValue<T>>
    {
        [DataMember]
        public T Value { get; set; }

        internal TypedValue()
        { }

		public override String ToString()
			=> $"{DataType}: {Value}";

        public override Boolean Equals(Object obj)
        {
	        // Only a TypedValue<T> with the same T can be equal, so a TypedValue<Int32> never
	        // equals a TypedValue<UInt32> holding the same number.
	        if (obj is TypedValue<T> typedValue) return Equals(typedValue);
	        return false;
        }

        /// <summary>
        /// For ByteField values, EqualityComparer&lt;List&lt;Byte&gt;&gt; compares list references,
        /// so a cloned byte field does not equal its source.
        /// </summary>
        public Boolean Equals(TypedValue<T> other)
            => other != null &&
               base.Equals(other) &&
               EqualityComparer<T>.Default.Equals(Value, other.Value);

        /// <summary>
        /// Mixes the base tag hash with the value hash in the same multiply-and-add pattern; a null
        /// Value hashes to 0.
        /// </summary>
        public override Int32 GetHashCode()
        {
            var hashCode = -159790080;
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<T>.Default.GetHashCode(Value);
            return hashCode;
        }
    }
}
