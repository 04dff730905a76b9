/*
 * Fraction keeps every value reduced and with a positive denominator. All results go through
 * Create, which widens the arithmetic to long, divides by the gcd, moves the sign into the
 * numerator and throws when a part no longer fits in an int. Because each value has exactly one
 * stored form, equality and hashing can compare the two parts directly.
 */
using System;

namespace Ixrano.Units.Interface
{
    /// <summary>
    /// An exact rational number, kept reduced with a positive denominator. The default value is 0.
    /// Arithmetic is exact; a zero denominator or a result outside the int range throws a
    /// <see cref="FractionException"/>.
    /// </summary>
    public readonly struct Fraction : IEquatable<Fraction>, IComparable<Fraction>, IComparable
    {
        /// <summary>
        /// default(Fraction) has both fields at zero. Reads go through Denominator, which makes
        /// that value 0/1.
        /// </summary>
        private readonly int _numerator;
        private readonly int _denominator;

        public Fraction(int numerator, int denominator)
        {
            if (denominator == 0)
            {
                throw new FractionException("The denominator of a fraction cannot be zero.");
            }

            // Replaces the whole struct with its reduced form, so new Fraction(6, -4) is stored as
            // -3/2.
            this = Create(numerator, denominator);
        }

        /// <summary>
        /// Stores the parts as given. Callers must pass values that are already reduced and have a
        /// positive denominator.
        /// </summary>
        private Fraction(int numerator, int denominator, bool reduced)
        {
            _numerator = numerator;
            _denominator = denominator;
        }

        public int Numerator => _numerator;

        public int Denominator => _denominator == 0 ? 1 : _denominator;

        private static Fraction Create(long numerator, long denominator)
        {
            if (denominator == 0)
            {
                throw new FractionException("Division by zero.");
            }

            // Example: Create(6, -4) finds gcd 2, gives 3/-2, and the sign flip turns that into
            // -3/2.
            var gcd = Gcd(Math.Abs(numerator), Math.Abs(denominator));
            numerator /= gcd;
            denominator /= gcd;
            if (denominator < 0)
            {
                numerator = -numerator;
                denominator = -denominator;
            }

            // This catches cases such as int.MinValue/-1, where the sign flip gives a numerator of
            // 2147483648.
            if (numerator < int.MinValue || numerator > int.MaxValue || denominator > int.MaxValue)
            {
                throw new FractionException($"Arithmetic overflow: {numerator}/{denominator} does not fit a fraction of int.");
            }

            return new Fraction((int)numerator, (int)denominator, true);
        }

        private static long Gcd(long a, long b)
        {
            while (b != 0)
            {
                (a, b) = (b, a % b);
            }

            // Returns 1 instead of 0 so the divisions in Create never divide by zero.
            return a == 0 ? 1 : a;
        }

        /// <summary>
        /// Turns the OverflowException from checked long arithmetic into a FractionException.
        /// </summary>
        private static Fraction Checked(Func<Fraction> operation)
        {
            try
            {
                return operation();
            }
            catch (OverflowException ex)
            {
                throw new FractionException("Arithmetic overflow.", ex);
            }
        }

        /// <summary>
        /// Decimal division rounds a repeating value such as 1/3 to decimal precision.
        /// </summary>
        public decimal ToDecimal() => (decimal)Numerator / Denominator;

        #region Operators
        public static implicit operator Fraction(int value) => new Fraction(value, 1, true);

        /// <summary>
        /// Truncates toward zero, so -7/2 gives -3.
        /// </summary>
        public static explicit operator int(Fraction f) => f.Numerator / f.Denominator;

        public static explicit operator double(Fraction f) => (double)f.Numerator / f.Denominator;

        public static explicit operator decimal(Fraction f) => f.ToDecimal();

        /// <summary>
        /// The numerator is widened before it is negated, so negating int.MinValue reaches Create's
        /// range check instead of wrapping.
        /// </summary>
        public static Fraction operator -(Fraction f) => Create(-(long)f.Numerator, f.Denominator);

        /// <summary>
        /// Each cross product fits in a long, but their sum might not, hence checked. Example: 1/2
        /// + 1/3 = (3+2)/6 = 5/6.
        /// </summary>
        public static Fraction operator +(Fraction a, Fraction b) =>
            Checked(() => Create(checked((long)a.Numerator * b.Denominator + (long)b.Numerator * a.Denominator), (long)a.Denominator * b.Denominator));

        public static Fraction operator -(Fraction a, Fraction b) =>
            Checked(() => Create(checked((long)a.Numerator * b.Denominator - (long)b.Numerator * a.Denominator), (long)a.Denominator * b.Denominator));

        /// <summary>
        /// A product of two ints always fits in a long, so no checked block is needed here.
        /// </summary>
        public static Fraction operator *(Fraction a, Fraction b) =>
            Create((long)a.Numerator * b.Numerator, (long)a.Denominator * b.Denominator);

        /// <summary>
        /// Dividing by zero makes the denominator 0, and Create throws. Example: (1/2)/(-3/4) =
        /// 4/-6, which reduces to -2/3.
        /// </summary>
        public static Fraction operator /(Fraction a, Fraction b) =>
            Create((long)a.Numerator * b.Denominator, (long)a.Denominator * b.Numerator);

        public static bool operator ==(Fraction a, Fraction b) => a.Equals(b);
        public static bool operator !=(Fraction a, Fraction b) => !a.Equals(b);
        public static bool operator <(Fraction a, Fraction b) => a.CompareTo(b) < 0;
        public static bool operator <=(Fraction a, Fraction b) => a.CompareTo(b) <= 0;
        public static bool operator >(Fraction a, Fraction b) => a.CompareTo(b) > 0;
        public static bool operator >=(Fraction a, Fraction b) => a.CompareTo(b) >= 0;
        #endregion Operators

        /// <summary>
        /// Cross-multiplying keeps the order correct only because both denominators are positive.
        /// </summary>
        public int CompareTo(Fraction other) =>
            ((long)Numerator * other.Denominator).CompareTo((long)other.Numerator * Denominator);

        public int CompareTo(object obj) => obj is Fraction f ? CompareTo(f) : throw new ArgumentException("Not a Fraction", nameof(obj));

        /// <summary>
        /// Comparing the parts is enough because every value is stored reduced with a positive
        /// denominator.
        /// </summary>
        public bool Equals(Fraction other) => Numerator == other.Numerator && Denominator == other.Denominator;

        public override bool Equals(object obj) => obj is Fraction f && Equals(f);

        public override int GetHashCode() => HashCode.Combine(Numerator, Denominator);

        /// <summary>
        /// Whole numbers print without a denominator, so 4/1 prints as "4".
        /// </summary>
        public override string ToString() => Denominator == 1 ? Numerator.ToString() : $"{Numerator}/{Denominator}";
    }
}
