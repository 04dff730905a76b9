/*
 * A location in a message, given as an unsigned byte offset plus a bit offset, both defaulting to
 * 0 and set independently.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
	[Serializable]
	public class Position
	{
        [DataMember]
		public UInt32 BytePosition { get; set; }
        [DataMember]
        public UInt32 BitPosition { get; set; }

		public Position(UInt32 bytePosition = 0, UInt32 bitPosition = 0)
		{
			BytePosition = bytePosition;
			BitPosition = bitPosition;
		}
	}
}
