/*
 * Node that wraps a nested schema and carries a 16-bit identifier.
 */
using System;

namespace Ralsavia.Model.Schematics
{
	public interface IFunctionObject : INode
	{
		ISchema Schema { get; }
		UInt16 Identifier { get; }
	}
}
