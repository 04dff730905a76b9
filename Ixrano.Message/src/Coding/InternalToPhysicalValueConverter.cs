/*
 * Maps an internal typed value to its physical form using a Scaling's computational method.
 * Convert first requires the value to carry the scaling's internal data type. It then applies the
 * internal-to-physical method forward when present, otherwise the physical-to-internal method in
 * inverse, and with neither it returns a clone. Text tables turn the value into an ASCII string by
 * range lookup. Linear formulas are computed in double and narrowed to the scaling's physical data
 * type, with out-of-range results raised as OverflowException.
 */
using Ixrano.Message.Exceptions;
using System;
using System.Linq;

namespace Ixrano.Message.Coding
{
    /// <summary>
    /// InternalToPhysicalValueConvert - Converts typed values from internal to physical.
    /// </summary>
    public class InternalToPhysicalValueConverter
    {
        /// <summary>
        /// Converts a typed value from its internal representation to its physical representation according to the given scaling.
        /// </summary>
        /// <param name="internalValue">The typed value as per data type and value in its internal representation.</param>
        /// <param name="scaling">The scaling which is to be used when converting the data type and value.</param>
        /// <returns>The physical representation of the typed value (with its data type and value in its physical representation).</returns>
        public static TypedValue Convert(TypedValue internalValue, Scaling scaling)
        {
            if (internalValue == null)
                throw new ArgumentNullException(nameof(internalValue));

            // No implicit conversion is attempted, so a value of any other data type throws
            // DataTypeException instead of producing a result.
            if (internalValue.DataType != scaling.InternalDataType)
                throw new DataTypeException(internalValue.DataType, $"The internal value's data type is not the same as the scaling's internal data type. Scaling's internal data type: {scaling.InternalDataType}");

            if (scaling.InternalToPhysicalComputationalMethod != null)
            {
                switch (scaling.InternalToPhysicalComputationalMethod)
                {
                    case TextTable textTable:
                        return ApplyTextTableComputationalMethod(internalValue, textTable);
                    case LinearFormula linearFormula:
                        return ApplyLinearFormulaComputationalMethod(internalValue, scaling.PhysicalDataType, linearFormula, false);
                    default:
                        throw new Exception($"Couldn't convert with computational method type: {scaling.InternalToPhysicalComputationalMethod.GetType().Name}");
                }
            }
            else if (scaling.PhysicalToInternalComputationalMethod != null)
            {
                // Only the reverse method is configured, so a linear formula is applied in inverse
                // (last argument true). A text table is still applied by range lookup, exactly as
                // in the forward branch.
                switch (scaling.PhysicalToInternalComputationalMethod)
                {
                    case TextTable textTable:
                        return ApplyTextTableComputationalMethod(internalValue, textTable);
                    case LinearFormula linearFormula:
                        return ApplyLinearFormulaComputationalMethod(internalValue, scaling.PhysicalDataType, linearFormula, true);
                    default:
                        throw new Exception($"Couldn't convert with computational method type: {scaling.PhysicalToInternalComputationalMethod.GetType().Name}");
                }
            }
            else
            {
                // Without a computational method the physical value equals the internal one, and a
                // clone is returned rather than the input instance.
                return internalValue.Clone();
            }
        }

        private static TypedValue ApplyTextTableComputationalMethod(TypedValue internalValue, TextTable textTable)
        {
            // Intervals are tried in list order and the first whose range contains the value wins,
            // so when ranges overlap the earlier interval's text is returned.
            var matchingInterval = textTable.Intervals.FirstOrDefault(interval => interval.Range.IsValueWithinRange(internalValue));

            if (matchingInterval != null)
            {
                return TypedValue.CreateAsciiString(matchingInterval.Text);
            }
            else if (textTable.DefaultIntervalText != null)
            {
                return TypedValue.CreateAsciiString(textTable.DefaultIntervalText);
            }
            else
            {
                throw new Exception("Failed to apply text table computational method. Could not find any matching text table intervals for the internal value, neither any default interval text.");
            }
        }

        private static TypedValue ApplyLinearFormulaComputationalMethod(TypedValue internalValue, DataType physicalDataType, LinearFormula linearFormula, bool performInverse)
        {
            double internalDouble;

            // The input is widened to double so one formula serves all four numeric types.
            // Boolean, ByteField and AsciiString inputs are rejected.
            switch (internalValue.DataType)
            {
                case DataType.UInt32:
                    internalDouble = System.Convert.ToDouble(TypedValueCasts.AsUInt32(internalValue).Value);
                    break;
                case DataType.Int32:
                    internalDouble = System.Convert.ToDouble(TypedValueCasts.AsInt32(internalValue).Value);
                    break;
                case DataType.Float32:
                    internalDouble = System.Convert.ToDouble(TypedValueCasts.AsFloat32(internalValue).Value);
                    break;
                case DataType.Float64:
                    internalDouble = TypedValueCasts.AsFloat64(internalValue).Value;
                    break;
                default:
                    throw new DataTypeException(internalValue.DataType, "The internal value's data type must be either uint, int, float or double in order to apply the linear formula computational method.");
            }

            if (linearFormula.Numerator == null || linearFormula.Denominator == null)
                throw new Exception("Neither the numerator nor the denominator can be null if any linear formula is to be applied.");

            if (performInverse)
            {
                if (linearFormula.Numerator.Coefficient == 0)
                    throw new DivideByZeroException("Applying the given linear formula will result in a division by zero.");

                // The inverse solves the forward formula for its input: x = (D * y - N0) / N1,
                // with N1 = Numerator.Coefficient, N0 = Numerator.Constant and D =
                // Denominator.Constant. With N1 = 2, N0 = 10 and D = 4, y = 4 gives (16 - 10) / 2
                // = 3.
                internalDouble = ((linearFormula.Denominator.Constant * internalDouble) - linearFormula.Numerator.Constant) / linearFormula.Numerator.Coefficient;
            }
            else
            {
                if (linearFormula.Denominator.Constant == 0)
                    throw new DivideByZeroException("Applying the given linear formula will result in a division by zero.");

                // Forward form y = (N1 * x + N0) / D. With N1 = 2, N0 = 10 and D = 4, x = 3 gives
                // (6 + 10) / 4 = 4, which the inverse maps back to 3.
                internalDouble = ((linearFormula.Numerator.Coefficient * internalDouble) + linearFormula.Numerator.Constant) / linearFormula.Denominator.Constant;
            }

            // The zero checks do not catch every bad result. A product can exceed the double
            // range, and a NaN or infinite float input passes straight through, so both are
            // rejected before narrowing.
            if (Double.IsInfinity(internalDouble) || Double.IsNaN(internalDouble))
                throw new OverflowException("Overflow when converting internal value to physical value.");

            switch (physicalDataType)
            {
                case DataType.UInt32:
                    // Any negative result is rejected before rounding, so even -0.4, which would
                    // round to 0, throws.
                    if (internalDouble < 0)
                        throw new OverflowException("Underflow when converting internal value to physical unsigned integer value.");

                    // Midpoints round away from zero, so 2.5 becomes 3. A rounded value above
                    // UInt32.MaxValue makes System.Convert.ToUInt32 throw OverflowException.
                    internalDouble = Math.Round(internalDouble, MidpointRounding.AwayFromZero);
                    return TypedValue.CreateUInt32(System.Convert.ToUInt32(internalDouble));

                case DataType.Int32:
                    // -2.5 becomes -3, and a value outside the Int32 range makes
                    // System.Convert.ToInt32 throw OverflowException.
                    internalDouble = Math.Round(internalDouble, MidpointRounding.AwayFromZero);
                    return TypedValue.CreateInt32(System.Convert.ToInt32(internalDouble));

                case DataType.Float32:
                    // A double beyond single-precision range becomes infinity here, which the next
                    // check reports as overflow. Smaller values just lose precision.
                    var floatValue = System.Convert.ToSingle(internalDouble);

                    if (Single.IsInfinity(floatValue) || Single.IsNaN(floatValue))
                        throw new OverflowException("Overflow when converting internal value to physical single precision float value.");

                    return TypedValue.CreateFloat32(System.Convert.ToSingle(floatValue));

                case DataType.Float64:
                    return TypedValue.CreateFloat64(internalDouble);

                default:
                    throw new DataTypeException(physicalDataType, "The requested physical data type must be either uint, int, float or double in order to apply the linear formula computational method.");
            }
        }
    }
}
