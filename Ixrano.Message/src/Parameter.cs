/*
 * The abstract base for message parameters, holding an optional Position that stays null when
 * omitted.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
	[Serializable]
	public abstract class Parameter
	{
		[DataMember]
		public Position Position { get; set; }

		protected Parameter(Position position = null)
		{
			Position = position;
		}
	}
}
