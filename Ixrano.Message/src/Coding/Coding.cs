/*
 * Converts between raw message bytes and typed values by walking a message definition's parameters
 * in order. Decode handles each parameter by its kind. Value parameters are extracted, scaled to
 * physical values and checked against constraints. Constants are extracted and compared bit for
 * bit with the definition's constant, and reserved parameters are only stepped over. Encode
 * mirrors this: it takes the caller's values in order for value parameters, codes constants and
 * zero-fills reserved fields into a shared byte list. Both loops pass a byte position from one
 * parameter to the next through out parameters, so parameters must be handled in definition order,
 * and conversion failures are wrapped in DecodeException or EncodeException carrying the parameter
 * and its starting position.
 */
namespace Ixrano.Message.Coding
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Exceptions;

    /// <summary>
    /// Provides functionality to code and decode payloads for messages.
    /// </summary>
    public class Coding
    {
        /// <summary>
        /// Decodes the specified data according to the given message definition.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="messageDefinition">The message definition.</param>
        /// <exception cref="System.ArgumentNullException">messageDefinition</exception>
        /// <exception cref="System.ArgumentException">The given message definition contains a parameter of type: {0} that can not be handled when decoding.</exception>
        /// <exception cref="DecodeException">Can be thrown if any error occurs during the decoding process.</exception>
        public static IList<PhysicalValue> Decode(byte[] data, MessageDefinition messageDefinition)
        {
            // Only the definition is checked here; a null data array fails in ToList below with an
            // ArgumentNullException from LINQ instead.
            if (messageDefinition == null)
            {
                throw new ArgumentNullException(nameof(messageDefinition));
            }

            // ToList copies the array into a new list, which is the IList<byte> the helpers read
            // from.
            var dataList = data.ToList();

            var physicalValues = new List<PhysicalValue>();

            // Byte offset where the previous parameter ended; it starts at 0 and is handed to each
            // helper as the start for the current parameter.
            uint bytePositionBehindPreviousParameter = 0;
            uint bytePositionAfterThisParameter = 0;

            // Only value parameters add an entry to the result, so the returned list has one
            // PhysicalValue per ParameterValue, in definition order.
            foreach (var parameter in messageDefinition.Parameters)
            {
                switch (parameter)
                {
                    case ParameterValue value:
                        var physicalValue =
                            GetPhysicalValueFromMessage(dataList, value, value.Scaling, bytePositionBehindPreviousParameter, out bytePositionAfterThisParameter);
                        physicalValues.Add(physicalValue);
                        break;
                    // Constants produce no output; a mismatch with the definition surfaces as a
                    // DecodeException.
                    case ParameterConstant constant:
                        ReadAndValidateConstantFromMessage(dataList, constant, constant.Scaling, bytePositionBehindPreviousParameter, out bytePositionAfterThisParameter);
                        break;
                    // Reserved fields are read only to move the position forward; their content is
                    // discarded and never checked.
                    case ParameterReserved reserved:
                        SkipParameter(reserved, dataList, bytePositionBehindPreviousParameter, out bytePositionAfterThisParameter);
                        break;
                    default:
                        // This throw is outside any try, so an unknown parameter kind stops
                        // decoding with a plain ArgumentException rather than a DecodeException.
                        throw new ArgumentException(
                            $"The given message definition contains a parameter of type: {parameter.GetType()} that can not be handled when decoding.");
                }

                // Without this hand-off every parameter would be read from the same starting
                // offset.
                bytePositionBehindPreviousParameter = bytePositionAfterThisParameter;
            }

            return physicalValues;
        }

        /// <summary>
        /// Runs the extractor with little-endian order and throws the extracted bits away. Its
        /// effect is the new position in the out parameter, plus any extraction error wrapped in a
        /// DecodeException.
        /// </summary>
        private static void SkipParameter(SimpleParameter parameter, IList<byte> data, uint bytePositionBehindPreviousParameter, out uint bytePositionAfterThisParameter)
        {
            try
            {
                CodedValueExtractor.Extract(
                    data,
                    new List<byte>(),
                    parameter.Position,
                    parameter.Length,
                    bytePositionBehindPreviousParameter,
                    out bytePositionAfterThisParameter,
                    ByteOrder.LittleEndian);
            }
            catch (Exception e)
            {
                throw new DecodeException(parameter, bytePositionBehindPreviousParameter, e);
            }
        }

        private static void ReadAndValidateConstantFromMessage(
            IList<byte> data,
            ParameterConstant parameter,
            Scaling scaling,
            uint bytePositionBehindPreviousParameter,
            out uint bytePositionAfterThisParameter)
        {
            // Checked outside the try, so a missing scaling surfaces as ArgumentNullException
            // rather than DecodeException.
            if (scaling == null)
            {
                throw new ArgumentNullException(nameof(scaling));
            }

            try
            {
                // Reads the field's raw bits in the scaling's byte order; the end position comes
                // back through the out parameter.
                var codedValueFromMessage = CodedValueExtractor.Extract(
                    data,
                    new List<byte>(),
                    parameter.Position,
                    parameter.Length,
                    bytePositionBehindPreviousParameter,
                    out bytePositionAfterThisParameter,
                    scaling.ByteOrder);
                var internalValue = CodedToInternalValueConverter.Convert(codedValueFromMessage, parameter.Length, scaling);
                InternalToPhysicalValueConverter.Convert(internalValue, scaling);

                // The value read is re-coded and compared with CodeConstant's bits rather than
                // compared as a value, so a physical-type constant passes through the same scaling
                // on both sides.
                var codedValueRead = InternalToCodedValueConverter.Convert(internalValue, parameter.Length, scaling.Encoding, scaling.ByteOrder);
                // BitArray is a non-generic collection, so Cast<bool> is needed before
                // SequenceEqual; a length difference also counts as a mismatch.
                if (!codedValueRead.Cast<bool>().SequenceEqual(CodeConstant(parameter, scaling).Cast<bool>()))
                {
                    // Being inside the try, this leaves wrapped in a DecodeException that names
                    // the parameter and its start offset.
                    throw new Exception("The constant read from the message does not match the constant of the message definition.");
                }
            }
            catch (Exception e)
            {
                throw new DecodeException(parameter, bytePositionBehindPreviousParameter, e);
            }
        }

        private static PhysicalValue GetPhysicalValueFromMessage(
            IList<byte> data,
            ParameterValue parameter,
            Scaling scaling,
            uint bytePositionBehindPreviousParameter,
            out uint bytePositionAfterThisParameter)
        {
            if (scaling == null)
            {
                throw new ArgumentNullException(nameof(scaling));
            }

            try
            {
                var codedValueFromMessage = CodedValueExtractor.Extract(
                    data,
                    new List<byte>(),
                    parameter.Position,
                    parameter.Length,
                    bytePositionBehindPreviousParameter,
                    out bytePositionAfterThisParameter,
                    scaling.ByteOrder);
                var internalValue = CodedToInternalValueConverter.Convert(codedValueFromMessage, parameter.Length, scaling);
                // Internal constraints are checked before physical conversion. A failing value is
                // reported in the result with a null value and its validity instead of being
                // thrown, and decoding goes on with the next parameter.
                var internalValidity = ConstraintsChecker.ValidateValue(internalValue, scaling.InternalConstraints);

                if (internalValidity != Validity.Valid)
                {
                    return new PhysicalValue(parameter.Name, null, internalValidity);
                }

                var physicalValue = InternalToPhysicalValueConverter.Convert(internalValue, scaling);
                var physicalValidity = ConstraintsChecker.ValidateValue(physicalValue, scaling.PhysicalConstraints);

                // The unit is attached only to a valid value; a physical-constraint failure yields
                // a null value with whatever validity the checker returned.
                return physicalValidity != Validity.Valid ? new PhysicalValue(parameter.Name, null, physicalValidity) : new PhysicalValue(parameter.Name, physicalValue, Validity.Valid, scaling.Unit);
            }
            catch (Exception e)
            {
                // Any extraction, conversion or constraint error is wrapped with the parameter and
                // the offset it started at.
                throw new DecodeException(parameter, bytePositionBehindPreviousParameter, e);
            }
        }

        /// <summary>
        /// Encodes the specified typed values according to the given message definition.
        /// </summary>
        /// <param name="physicalValues">The physical values.</param>
        /// <param name="messageDefinition">The message definition.</param>
        /// <returns>The bytes.</returns>
        /// <exception cref="System.ArgumentException">
        /// List of typed values can't be empty.
        /// or
        /// The parameter's length can't be null.
        /// or
        /// The parameter's scaling can't be null.
        /// or
        /// The given message definition contains a parameter of type: {0} that can not be handled when encoding.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// messageDefinition
        /// or
        /// physicalValues
        /// </exception>
        /// <exception cref="EncodeException">Can be thrown if any error occurs during the encoding process.</exception>
        public static byte[] Encode(IReadOnlyList<TypedValue> physicalValues, MessageDefinition messageDefinition)
        {
            if (messageDefinition == null)
            {
                throw new ArgumentNullException(nameof(messageDefinition));
            }

            if (physicalValues == null)
            {
                throw new ArgumentNullException(nameof(physicalValues));
            }

            // An empty list is rejected even when the definition has no value parameters, so a
            // message of constants and reserved fields still needs at least one value, which goes
            // unused.
            if (physicalValues.Count == 0)
            {
                throw new ArgumentException("List of typed values can't be empty.");
            }

            // Starts empty; each helper writes its parameter into this shared list through
            // CodedValueInjector.
            var bytes = new List<byte>();

            uint bytePositionBehindPreviousParameter = 0;
            uint bytePositionAfterThisParameter = 0;
            // Index of the next caller value. Values are matched to ParameterValue entries purely
            // by order, so the first value goes to the first value parameter, and any extra values
            // are ignored.
            var valueIndex = 0;

            foreach (var parameter in messageDefinition.Parameters)
            {
                switch (parameter)
                {
                    case ParameterConstant constant:
                        SetConstantInData(bytes, constant, bytePositionBehindPreviousParameter, out bytePositionAfterThisParameter);
                        break;
                    case ParameterValue value:
                        // With fewer values than value parameters this index runs past the end of
                        // the list; that happens outside any try, so whatever the list throws is
                        // not wrapped in an EncodeException.
                        var physicalValue = physicalValues[valueIndex];
                        valueIndex++;

                        SetValueInData(bytes, physicalValue, value, bytePositionBehindPreviousParameter, out bytePositionAfterThisParameter);
                        break;
                    case ParameterReserved reserved:
                        SetReservedToZerosInData(bytes, reserved, bytePositionBehindPreviousParameter, out bytePositionAfterThisParameter);
                        break;
                    default:
                        throw new ArgumentException(
                            $"The given message definition contains a parameter of type: {parameter.GetType()} that can not be handled when encoding.");
                }

                // Same position hand-off as in Decode: each parameter's end is the next one's
                // start.
                bytePositionBehindPreviousParameter = bytePositionAfterThisParameter;
            }

            return bytes.ToArray();
        }

        /// <summary>
        /// Writes a field of zero bits. Only a StandardLength works, because
        /// CreateCodedValueWithAllZeros rejects other lengths, and that error arrives wrapped in an
        /// EncodeException.
        /// </summary>
        private static void SetReservedToZerosInData(
            IList<byte> data,
            ParameterReserved reserved,
            uint bytePositionBehindPreviousParameter,
            out uint bytePositionAfterThisParameter)
        {
            // The null checks in these helpers run before the try, so they surface as plain
            // ArgumentException.
            if (reserved.Length == null)
            {
                throw new ArgumentException("The parameter's length can't be null.");
            }

            try
            {
                var codedValueWithAllZeros = InternalToCodedValueConverter.CreateCodedValueWithAllZeros(reserved.Length);
                CodedValueInjector.Inject(data, codedValueWithAllZeros, reserved.Position, reserved.Length, bytePositionBehindPreviousParameter, out bytePositionAfterThisParameter);
            }
            catch (Exception e)
            {
                throw new EncodeException(reserved, bytePositionBehindPreviousParameter, e);
            }
        }

        private static void SetValueInData(
            IList<byte> data,
            TypedValue typedValue,
            ParameterValue value,
            uint bytePositionBehindPreviousParameter,
            out uint bytePositionAfterThisParameter)
        {
            if (value.Length == null)
            {
                throw new ArgumentException("The parameter's length can't be null.");
            }

            if (value.Scaling == null)
            {
                throw new ArgumentException("The parameter's scaling can't be null.");
            }

            try
            {
                // The physical value goes to internal through the scaling, then to bits with the
                // scaling's encoding and byte order, then into the buffer at this parameter's
                // position.
                var internalValue = PhysicalToInternalValueConverter.Convert(typedValue, value.Scaling);
                var codedValue = InternalToCodedValueConverter.Convert(internalValue, value.Length, value.Scaling.Encoding, value.Scaling.ByteOrder);
                CodedValueInjector.Inject(data, codedValue, value.Position, value.Length, bytePositionBehindPreviousParameter, out bytePositionAfterThisParameter);
            }
            catch (Exception e)
            {
                throw new EncodeException(value, bytePositionBehindPreviousParameter, e);
            }
        }

        private static void SetConstantInData(
            IList<byte> data,
            ParameterConstant constant,
            uint bytePositionBehindPreviousParameter,
            out uint bytePositionAfterThisParameter)
        {
            if (constant.Length == null)
            {
                throw new ArgumentException("The parameter's length can't be null.");
            }

            if (constant.Scaling == null)
            {
                throw new ArgumentException("The parameter's scaling can't be null.");
            }

            try
            {
                // Uses the same CodeConstant as the decode-side comparison, so encoding and
                // decoding agree on the bits expected for a constant.
                var codedValue = CodeConstant(constant, constant.Scaling);
                CodedValueInjector.Inject(data, codedValue, constant.Position, constant.Length, bytePositionBehindPreviousParameter, out bytePositionAfterThisParameter);
            }
            catch (Exception e)
            {
                throw new EncodeException(constant, bytePositionBehindPreviousParameter, e);
            }
        }

        /// <summary>
        /// The coded bits of a constant: its value as an internal value, or its physical value
        /// converted to an internal one, coded with the given scaling.
        /// </summary>
        private static System.Collections.BitArray CodeConstant(ParameterConstant constant, Scaling scaling)
        {
            switch (constant.ConstantType)
            {
                // An internal constant is coded as it is; a physical one goes through the scaling
                // first, just as a caller's value does in SetValueInData.
                case ConstantType.Internal:
                    return InternalToCodedValueConverter.Convert(constant.Value, constant.Length, scaling.Encoding, scaling.ByteOrder);
                case ConstantType.Physical:
                    var internalValue = PhysicalToInternalValueConverter.Convert(constant.Value, scaling);
                    return InternalToCodedValueConverter.Convert(internalValue, constant.Length, scaling.Encoding, scaling.ByteOrder);
                default:
                    // Both callers call this inside their try blocks, so this error reaches the
                    // caller as a DecodeException or EncodeException.
                    throw new Exception($"Could not encode parameter constant with constant type: {constant.ConstantType}");
            }
        }
    }
}
