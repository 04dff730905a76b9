using System;
using Ixrano.Units;
using Ixrano.Units.Interface;

namespace Obvavia.Utilities
{
    /// <summary>
    /// Conversion of values between units: a value v in a unit is the base value v * Factor + Offset.
    /// </summary>
    internal static class Calculation
    {
        /// <summary>
        /// The factor f in: value in destination unit = value in source unit * f + offset.
        /// </summary>
        public static Fraction CalculateScalingFactor(Unit sourceUnit, Unit destinationUnit)
        {
            return sourceUnit.Factor / destinationUnit.Factor;
        }

        /// <summary>
        /// The offset in: value in destination unit = value in source unit * factor + offset.
        /// </summary>
        public static Fraction CalculateScalingOffset(Unit sourceUnit, Unit destinationUnit)
        {
            return ((Fraction)sourceUnit.Offset - destinationUnit.Offset) / destinationUnit.Factor;
        }

        /// <summary>
        /// Writes value * factor + offset as (value * multiplier + additionOffset) / divider with integer
        /// terms that have no common divisor. Throws OverflowException if a term does not fit in 32 bits.
        /// </summary>
        public static void CalculateReducedCrossMultipliedTerms(Fraction factor, Fraction offset, out int multiplier, out int additionOffset, out int divider)
        {
            checked
            {
                long m = (long)factor.Numerator * offset.Denominator;
                long a = (long)offset.Numerator * factor.Denominator;
                long d = (long)factor.Denominator * offset.Denominator;
                var gcd = Gcd(Gcd(Math.Abs(m), Math.Abs(a)), Math.Abs(d));
                if (gcd > 1)
                {
                    m /= gcd;
                    a /= gcd;
                    d /= gcd;
                }

                multiplier = (int)m;
                additionOffset = (int)a;
                divider = (int)d;
            }
        }

        /// <summary>
        /// Gives n if the value is 10 to the power of n (n at least 1), else null.
        /// </summary>
        public static int? GetPowerIfNumberIsPowerOfTen(int value)
        {
            var power = 0;
            while (value >= 10 && value % 10 == 0)
            {
                value /= 10;
                power++;
            }

            return value == 1 && power > 0 ? power : null;
        }

        private static long Gcd(long a, long b)
        {
            while (b != 0)
            {
                (a, b) = (b, a % b);
            }

            return a;
        }
    }
}
