/*
 * Exception for a failed encode that keeps the parameter and the byte position where its data
 * starts, and writes both into the message.
 */
using System;

namespace Ixrano.Message.Exceptions
{
	public class EncodeException : Exception
	{
		protected EncodeException() : base()
		{
		}

		protected EncodeException(Parameter parameterThatCausedException, uint bytePositionInData) : this(parameterThatCausedException, bytePositionInData, "")
		{
		}

		public EncodeException(Parameter parameterThatCausedException, uint bytePositionInData, string message) : this(parameterThatCausedException, bytePositionInData, message, null)
		{
		}

		public EncodeException(Parameter parameterThatCausedException, uint bytePositionInData, Exception inner) : this(parameterThatCausedException, bytePositionInData, null, inner)
		{
		}

		/// <summary>
		/// The text reads "Failed to encode the data starting at byte: 4, with parameter: "
		/// followed by the parameter's string form and a period. The extra message is appended
		/// after a space only when it is not empty.
		/// </summary>
		public EncodeException(Parameter parameterThatCausedException, uint bytePositionInData, string message, Exception inner) : base($"Failed to encode the data starting at byte: {bytePositionInData}, with parameter: {parameterThatCausedException}.{(message != "" ? $" {message}" : "")}", inner)
		{
			ParameterThatCausedException = parameterThatCausedException;
			BytePositionInData = bytePositionInData;
		}

		public Parameter ParameterThatCausedException { get; }

		public uint BytePositionInData { get; }
	}
}
