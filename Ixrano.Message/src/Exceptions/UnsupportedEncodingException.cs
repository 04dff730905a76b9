/*
 * Raised when a data type has no decoder for the requested encoding, as in the UInt32, Int32 and
 * ASCII string dispatch of CodedToInternalValueConverter.
 */
using System;

namespace Ixrano.Message.Exceptions
{
	public class UnsupportedEncodingException : Exception
	{
		protected UnsupportedEncodingException() : base()
		{
		}

		public UnsupportedEncodingException(Encoding unsupportedEncoding, DataType usedDataType) : this(unsupportedEncoding, usedDataType, "")
		{
		}

		public UnsupportedEncodingException(Encoding unsupportedEncoding, DataType usedDataType, string message) : this(unsupportedEncoding, usedDataType, message, null)
		{
		}

		/// <summary>
		/// The text names the encoding and the data type, and adds the extra message after a space
		/// only when it is not empty.
		/// </summary>
		public UnsupportedEncodingException(Encoding unsupportedEncoding, DataType usedDataType, string message, Exception inner) : base($"The encoding: {unsupportedEncoding} is not supported for data type: {usedDataType}.{(message != "" ? $" {message}" : "")}", inner)
		{
			UnsupportedEncoding = unsupportedEncoding;
			UsedDataType = usedDataType;
		}

		public Encoding UnsupportedEncoding { get; }

		public DataType UsedDataType { get; }
	}
}
