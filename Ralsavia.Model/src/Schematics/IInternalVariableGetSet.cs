/*
 * Node that refers to an internal variable by a 32-bit signal identifier and a display name.
 */
using System;

namespace Ralsavia.Model.Schematics
{
	public interface IInternalVariableGetSet : INode
	{
		UInt32 SignalIdentifier { get; }
		String PresentationName { get; }
	}
}
