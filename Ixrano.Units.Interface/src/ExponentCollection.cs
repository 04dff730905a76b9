/*
 * Wraps a copied int array so that two collections compare, hash and print by their element
 * sequence rather than by reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixrano.Units.Interface
{
    /// <summary>
    /// The exponents of the fundamental quantities of a <see cref="PhysicalQuantity"/>, compared by value.
    /// </summary>
    public sealed class ExponentCollection : IEnumerable<int>, IEquatable<ExponentCollection>
    {
        private readonly int[] _exponents;

        public ExponentCollection(params int[] exponents)
        {
            // The copy keeps later changes to the caller's array from altering equality or the
            // hash; a null array makes Clone throw.
            _exponents = (int[])exponents.Clone();
        }

        public int this[int index] => _exponents[index];

        public IEnumerator<int> GetEnumerator() => ((IEnumerable<int>)_exponents).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public bool Equals(ExponentCollection other) => other is not null && _exponents.SequenceEqual(other._exponents);

        public override bool Equals(object obj) => Equals(obj as ExponentCollection);

        /// <summary>
        /// The hash depends on order: [1,0] gives (17*31+1)*31 = 16368 and [0,1] gives 17*31*31+1 =
        /// 16338. Overflow wraps around silently.
        /// </summary>
        public override int GetHashCode() => _exponents.Aggregate(17, (hash, e) => hash * 31 + e);

        public override string ToString() => "[" + string.Join(",", _exponents) + "]";

        /// <summary>
        /// Two nulls are equal; a null and a non-null are never equal.
        /// </summary>
        public static bool operator ==(ExponentCollection a, ExponentCollection b) => a?.Equals(b) ?? b is null;
        public static bool operator !=(ExponentCollection a, ExponentCollection b) => !(a == b);
    }
}
