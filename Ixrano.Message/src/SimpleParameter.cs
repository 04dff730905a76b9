/*
 * An abstract parameter with a Length description that passes the optional Position on to
 * Parameter; a null Length is stored as given.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
	[Serializable]
	public abstract class SimpleParameter : Parameter
	{
		[DataMember]
		public Length Length { get; set; }

		protected SimpleParameter(Length length, Position position = null)
			: base(position)
		{
			Length = length;
		}
	}
}
