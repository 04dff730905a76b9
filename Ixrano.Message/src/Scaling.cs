/*
 * Groups what is needed to convert between a parameter's internal and physical representations. It
 * holds byte order, encoding, both data types, an optional unit, a ComputationalMethod for each
 * direction and constraints for each side.
 */
using System;
using System.Runtime.Serialization;
using Ixrano.Units;

namespace Ixrano.Message
{
	[Serializable]
	public class Scaling
	{
		[DataMember] public ByteOrder ByteOrder { get; set; }
		[DataMember] public DataType InternalDataType { get; set; }
		[DataMember] public DataType PhysicalDataType { get; set; }
		[DataMember] public Encoding Encoding { get; set; }
		[DataMember] public Unit Unit { get; set; }
		[DataMember] public ComputationalMethod InternalToPhysicalComputationalMethod { get; set; }
		[DataMember] public ComputationalMethod PhysicalToInternalComputationalMethod { get; set; }
		[DataMember] public ValueConstraints InternalConstraints { get; set; }
		[DataMember] public ValueConstraints PhysicalConstraints { get; set; }

		/// <summary>
		/// Only the two data types are required. Encoding defaults to Encoding.Default, byte order
		/// to big-endian and the rest to null, so a null method or constraint set means none was
		/// given.
		/// </summary>
		public Scaling(
			DataType physicalDataType,
			DataType internalDataType,
			Encoding encoding = Encoding.Default,
			ByteOrder byteOrder = ByteOrder.BigEndian,
			Unit unit = null,
			ComputationalMethod internalToPhysicalComputationalMethod = null,
			ComputationalMethod physicalToInternalComputationalMethod = null,
			ValueConstraints internalConstraints = null,
			ValueConstraints physicalConstraints = null)
		{
			PhysicalDataType = physicalDataType;
			InternalDataType = internalDataType;
			Encoding = encoding;
			ByteOrder = byteOrder;
			Unit = unit;
			PhysicalConstraints = physicalConstraints;

			InternalToPhysicalComputationalMethod = internalToPhysicalComputationalMethod;
			PhysicalToInternalComputationalMethod = physicalToInternalComputationalMethod;
			InternalConstraints = internalConstraints;
		}
	}
}
