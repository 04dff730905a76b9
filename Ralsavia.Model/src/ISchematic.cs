/*
 * Identity shared by every schematic element: its Guid, owning workspace and parent.
 */
using System;

namespace Ralsavia.Model
{
	public interface ISchematic : IEquatable<ISchematic>
	{
		Guid UniqueId { get; }
		Workspace Workspace { get; }
		ISchematic Parent { get; }
	}
}
