/*
 * A SimpleParameter with a length, an optional position and no members of its own.
 */
using System;

namespace Ixrano.Message
{
	[Serializable]
	public class ParameterReserved : SimpleParameter
	{
		public ParameterReserved(Length length, Position position = null)
			: base(length, position)
		{ }
	}
}
