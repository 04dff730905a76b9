/*
 * A Length given as a fixed number of bits.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
	[Serializable]
	public class StandardLength : Length
	{
		[DataMember] public UInt32 BitLength { get; set; }

		public StandardLength(UInt32 bitLength)
		{
			BitLength = bitLength;
		}
	}
}
