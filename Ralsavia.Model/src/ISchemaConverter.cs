/*
 * Contracts for turning schematic elements from a source workspace into elements of another
 * workspace. The non-generic interface takes each element by its Guid and has one method per
 * element kind. The generic interface adds a typed target workspace and overloads that take the
 * element objects themselves.
 */
using Ralsavia.Model.Schematics;

namespace Ralsavia.Model
{
	public interface ISchemaConverter
	{
		Workspace SourceWorkspace { get; }
		ISchema ConvertSchema(System.Guid schemaId);
		INode ConvertNode(System.Guid nodeId);
		IConnector ConvertConnector(System.Guid connectorId);
		IConnection ConvertConnection(System.Guid connectionId);
		IInput ConvertInput(System.Guid inputId);
		IOutput ConvertOutput(System.Guid outputId);
		IGate ConvertGate(System.Guid gateId);
		IStatefulGate ConvertStateFuleGate(System.Guid gateId);
		IConstant ConvertConstant(System.Guid constantId);
		IFunctionObject ConvertFunctionObject(System.Guid functionId);
		IInternalVariableGetSet ConvertInternalVariableGetSet(System.Guid internalVariableId);
	}

	/// <summary>
	/// TTargetWorkspace is covariant, so a converter for a derived workspace type can be used where
	/// ISchemaConverter&lt;Workspace&gt; is expected.
	/// </summary>
	public interface ISchemaConverter<out TTargetWorkspace> : ISchemaConverter where TTargetWorkspace : Workspace
	{
		TTargetWorkspace TargetWorkspace { get; }
		ISchema ConvertSchema(ISchema schema);
		INode ConvertNode(INode node);
		IConnector ConvertConnector(IConnector connector);
		IConnection ConvertConnection(IConnection connection);
		IInput ConvertInput(IInput input);
		IOutput ConvertOutput(IOutput output);
		IGate ConvertGate(IGate gate);
		IStatefulGate ConvertStateFuleGate(IStatefulGate gate);
		IConstant ConvertConstant(IConstant constant);
		IFunctionObject ConvertFunctionObject(IFunctionObject function);
		IInternalVariableGetSet ConvertInternalVariableGetSet(IInternalVariableGetSet internalVariable);
	}
}
