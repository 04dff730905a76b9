/*
 * A schema's name, description and contents, grouped by kind. In BicSchema, GetDeepSchematics also
 * descends into the schemas of function objects.
 */
using System.Collections.Generic;

namespace Ralsavia.Model.Schematics
{
	public interface ISchema : ISchematic
	{
		string SchemaName { get; }
		string SchemaDescription { get; }
		IEnumerable<ISchematic> Schematics { get; }
		IEnumerable<IGate> Gates { get; }
		IEnumerable<IInput> Inputs { get; }
		IEnumerable<IOutput> Outputs { get; }
		IEnumerable<IConnection> Connections { get; }
		IEnumerable<INode> Nodes { get; }
		IEnumerable<T> GetDeepSchematics<T>() where T : ISchematic;
	}
}
