/*
 * Maps a physical typed value back to its internal form using a Scaling, with the roles of the two
 * computational methods swapped relative to the internal-to-physical converter. Convert applies
 * the physical-to-internal method forward when present, otherwise the internal-to-physical method
 * in inverse, and with neither it returns the input instance itself. A null value or a data type
 * other than the scaling's physical data type yields null instead of an exception. Text tables map
 * an ASCII string back to a stored value, and linear formulas are computed in double and narrowed
 * to the scaling's internal data type.
 */
using System;
using System.Linq;
using Ixrano.Message.Exceptions;

namespace Ixrano.Message.Coding
{
    /// <summary>
    /// PhysicalToInternalValueConvert - Converts typed values from physical to internal.
    /// </summary>
    internal class PhysicalToInternalValueConverter
    {
        /// <summary>
        /// Converts a typed value from its physical representation to its internal representation according to the given scaling.
        /// </summary>
        /// <param name="physicalValue">The typed value as per data type and value in its physical representation.</param>
        /// <param name="scaling">The scaling which is to be used when converting the data type and value.</param>
        /// <returns>The internal representation of the typed value (with its data type and value in its internal representation).</returns>
        public static TypedValue Convert(TypedValue physicalValue, Scaling scaling)
        {
            // For a null input the null-conditional yields null, which is never equal to an enum
            // value, so null input also returns null. Callers must check the result for null.
            if (physicalValue?.DataType != scaling.PhysicalDataType)
                return null;

            if (scaling.PhysicalToInternalComputationalMethod != null)
            {
                switch (scaling.PhysicalToInternalComputationalMethod)
                {
                    case TextTable textTable:
                        return ApplyTextTableComputationalMethod(physicalValue, textTable);
                    case LinearFormula linearFormula:
                        return ApplyLinearFormulaComputationalMethod(physicalValue, scaling.InternalDataType, linearFormula, false);
                    default:
                        throw new Exception($"Couldn't convert with computational method type: {scaling.PhysicalToInternalComputationalMethod.GetType().Name}");
                }
            }
            else if (scaling.InternalToPhysicalComputationalMethod != null)
            {
                switch (scaling.InternalToPhysicalComputationalMethod)
                {
                    case TextTable textTable:
                        return ApplyTextTableComputationalMethod(physicalValue, textTable);
                    case LinearFormula linearFormula:
                        // Inverting the internal-to-physical method keeps both directions
                        // consistent: a formula that maps internal 3 to physical 4 maps physical 4
                        // back to 3 here.
                        return ApplyLinearFormulaComputationalMethod(physicalValue, scaling.InternalDataType, linearFormula, true);
                    default:
                        throw new Exception($"Couldn't convert with computational method type: {scaling.InternalToPhysicalComputationalMethod.GetType().Name}");
                }
            }
            else
            {
                // The same instance is returned, not a clone, so the caller shares it with whoever
                // passed it in.
                return physicalValue;
            }
        }

        private static TypedValue ApplyTextTableComputationalMethod(TypedValue physicalValue, TextTable textTable)
        {
            // Text tables map text back to a value, so only ASCII string input is accepted.
            if (physicalValue.DataType != DataType.AsciiString)
                throw new DataTypeException(physicalValue.DataType, "The physical value's data type must be of ASCII string in order to apply the text table computational method.");

            // Matching is by exact, case-sensitive string equality, and the first interval in list
            // order wins. The default interval text is not consulted, so text that only the
            // default produced has no reverse mapping and throws below.
            var matchingInterval = textTable.Intervals.FirstOrDefault(interval => interval.Text == TypedValueCasts.AsAsciiString(physicalValue).Value);

            if (matchingInterval == null)
                throw new Exception("Failed to apply text table computational method. Could not find any mathcing interval texts for the physical value.");

            // An explicit inverse internal value takes priority; otherwise the interval's lower
            // limit value is used. If neither is available, including a lower limit whose value is
            // null, the conversion throws. The result is returned as stored, without conversion to
            // the scaling's internal data type.
            return matchingInterval.HasInverseInternalValue ? matchingInterval.InverseInternalValue : matchingInterval.Range.LowerLimit?.LimitValue ?? throw new Exception("Failed to apply text table computational method. The matching interval has no inverse internal value and no lower limit.");
        }

        private static TypedValue ApplyLinearFormulaComputationalMethod(TypedValue physicalValue, DataType internalDataType, LinearFormula linearFormula, bool performInverse)
        {
            double physicalDouble;

            // The input is widened to double so one formula serves all four numeric types.
            // Boolean, ByteField and AsciiString inputs are rejected.
            switch (physicalValue.DataType)
            {
                case DataType.UInt32:
                    physicalDouble = System.Convert.ToDouble(TypedValueCasts.AsUInt32(physicalValue).Value);
                    break;
                case DataType.Int32:
                    physicalDouble = System.Convert.ToDouble(TypedValueCasts.AsInt32(physicalValue).Value);
                    break;
                case DataType.Float32:
                    physicalDouble = System.Convert.ToDouble(TypedValueCasts.AsFloat32(physicalValue).Value);
                    break;
                case DataType.Float64:
                    physicalDouble = TypedValueCasts.AsFloat64(physicalValue).Value;
                    break;
                default:
                    throw new DataTypeException(physicalValue.DataType, "The physical value's data type must be either uint, int, float or double in order to apply the linear formula computational method.");
            }

            if (linearFormula.Numerator == null || linearFormula.Denominator == null)
                throw new Exception("Neither the numerator nor the denominator can be null if any linear formula is to be applied.");

            if (performInverse)
            {
                if (linearFormula.Numerator.Coefficient == 0)
                    throw new DivideByZeroException("Applying the given linear formula will result in a division by zero.");

                // Inverse form x = (D * y - N0) / N1, with N1 = Numerator.Coefficient, N0 =
                // Numerator.Constant and D = Denominator.Constant. With N1 = 1, N0 = -40 and D =
                // 2, y = 30 gives (60 + 40) / 1 = 100.
                physicalDouble = ((linearFormula.Denominator.Constant * physicalDouble) - linearFormula.Numerator.Constant) / linearFormula.Numerator.Coefficient;
            }
            else
            {
                if (linearFormula.Denominator.Constant == 0)
                    throw new DivideByZeroException("Applying the given linear formula will result in a division by zero.");

                // Forward form y = (N1 * x + N0) / D. With N1 = 1, N0 = -40 and D = 2, physical
                // 100 gives (100 - 40) / 2 = 30.
                physicalDouble = ((linearFormula.Numerator.Coefficient * physicalDouble) + linearFormula.Numerator.Constant) / linearFormula.Denominator.Constant;
            }

            // An overflowing product, or a NaN or infinite float input, gets past the zero checks,
            // so such results are rejected here before narrowing.
            if (Double.IsInfinity(physicalDouble) || Double.IsNaN(physicalDouble))
                throw new OverflowException("Overflow when converting physical value to internal value.");

            switch (internalDataType)
            {
                case DataType.UInt32:
                    // Any negative result throws before rounding, so even -0.4, which would round
                    // to 0, is rejected.
                    if (physicalDouble < 0)
                        throw new OverflowException("Underflow when converting physical value to internal unsigned integer value.");

                    // Midpoints round away from zero, so 2.5 becomes 3. A rounded value above
                    // UInt32.MaxValue makes System.Convert.ToUInt32 throw OverflowException.
                    physicalDouble = Math.Round(physicalDouble, MidpointRounding.AwayFromZero);
                    return TypedValue.CreateUInt32(System.Convert.ToUInt32(physicalDouble));

                case DataType.Int32:
                    // -2.5 becomes -3, and values outside the Int32 range make
                    // System.Convert.ToInt32 throw OverflowException.
                    physicalDouble = Math.Round(physicalDouble, MidpointRounding.AwayFromZero);
                    return TypedValue.CreateInt32(System.Convert.ToInt32(physicalDouble));

                case DataType.Float32:
                    // A double beyond single-precision range becomes infinity on conversion, which
                    // the next check reports as overflow.
                    var floatValue = System.Convert.ToSingle(physicalDouble);

                    if (Single.IsInfinity(floatValue) || Single.IsNaN(floatValue))
                        throw new OverflowException("Overflow when converting physical value to internal single precision float value.");

                    return TypedValue.CreateFloat32(System.Convert.ToSingle(floatValue));

                case DataType.Float64:
                    // Infinity and NaN were already rejected, so the double is returned as
                    // computed.
                    return TypedValue.CreateFloat64(physicalDouble);

                default:
                    throw new DataTypeException(internalDataType, "The requested internal data type must be either uint, int, float or double in order to apply the linear formula computational method.");
            }
        }
    }
}
