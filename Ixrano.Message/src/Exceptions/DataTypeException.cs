/*
 * Exception that carries a DataType; its message is "Data type: X." plus " message" when message
 * is non-empty.
 */
using System;

namespace Ixrano.Message.Exceptions
{
	public class DataTypeException : Exception
	{
		public DataTypeException(DataType dataType, string message) : base($"Data type: {dataType}.{(message != "" ? $" {message}" : "")}")
		{
			DataType = dataType;
		}

		public DataType DataType { get; }
	}
}
