/*
 * Base for converters that turn the schematics of a source workspace into schematics for a target
 * workspace type. Each Guid overload looks the item up in SourceWorkspace, throws if it is absent,
 * and passes the object to the matching overload. The abstract overloads, written by subclasses,
 * do the actual conversion. ConvertNode(INode) dispatches on the node's runtime kind to the
 * specific conversion, and Workspace.ConvertTo drives these calls through the ISchemaConverter
 * interface.
 */
using System;

namespace Ralsavia.Model
{
    /// <summary>
    /// The constraint ties the target to a concrete Workspace subtype, so subclasses can use its
    /// members without casting.
    /// </summary>
    public abstract class SchemaConverter<TTargetWorkspace> : ISchemaConverter<TTargetWorkspace> where TTargetWorkspace : Workspace
    {
        /// <summary>
        /// Every Guid overload looks up its item here; the value is set once by the constructor.
        /// </summary>
        public Workspace SourceWorkspace { get; }
        public TTargetWorkspace TargetWorkspace { get; }

        #region Constructors
        /// <summary>
        /// Both workspaces are stored as given, with no null check.
        /// </summary>
        protected SchemaConverter(Workspace sourceWorkspace, TTargetWorkspace targetWorkspace)
        {
            SourceWorkspace = sourceWorkspace;
            TargetWorkspace = targetWorkspace;
        }
        #endregion

        #region Non Abstract Methods
        /// <summary>
        /// GetSchematic returns null for an unknown id, which leads to the exception below. An id
        /// that names a schematic of another kind makes GetSchematic's cast throw
        /// InvalidCastException instead.
        /// </summary>
        public Schematics.ISchema ConvertSchema(Guid schemaId)
        {
            Schematics.ISchema schema = SourceWorkspace.GetSchematic<Schematics.ISchema>(schemaId);
            if (schema == null)
            {
                throw new Exception($"Undefined source schema: {schemaId}");
            }

            return ConvertSchema(schema);
        }

        /// <summary>
        /// Resolves the id as INode and then calls the virtual ConvertNode(INode), so the node's
        /// runtime kind selects the specific conversion.
        /// </summary>
        public Schematics.INode ConvertNode(Guid nodeId)
        {
            Schematics.INode node = SourceWorkspace.GetSchematic<Schematics.INode>(nodeId);
            if (node == null)
            {
                throw new Exception($"Undefined source node: {nodeId}");
            }

            return ConvertNode(node);
        }

        /// <summary>
        /// Follows the same lookup-then-convert pattern as ConvertSchema(Guid); each Guid overload
        /// below repeats it for its own schematic kind.
        /// </summary>
        public Schematics.IConnector ConvertConnector(Guid connectorId)
        {
            Schematics.IConnector connector = SourceWorkspace.GetSchematic<Schematics.IConnector>(connectorId);
            if (connector == null)
            {
                throw new Exception($"Undefined source connector: {connectorId}");
            }

            return ConvertConnector(connector);
        }

        public Schematics.IConnection ConvertConnection(Guid connectionId)
        {
            Schematics.IConnection connection = SourceWorkspace.GetSchematic<Schematics.IConnection>(connectionId);
            if (connection == null)
            {
                throw new Exception($"Undefined source connection: {connectionId}");
            }

            return ConvertConnection(connection);
        }

        public Schematics.IInput ConvertInput(Guid inputId)
        {
            Schematics.IInput input = SourceWorkspace.GetSchematic<Schematics.IInput>(inputId);
            if (input == null)
            {
                throw new Exception($"Undefined source input: {inputId}");
            }

            return ConvertInput(input);
        }

        public Schematics.IOutput ConvertOutput(Guid outputId)
        {
            Schematics.IOutput output = SourceWorkspace.GetSchematic<Schematics.IOutput>(outputId);
            if (output == null)
            {
                throw new Exception($"Undefined source output: {outputId}");
            }

            return ConvertOutput(output);
        }

        public Schematics.IGate ConvertGate(Guid gateId)
        {
            Schematics.IGate gate = SourceWorkspace.GetSchematic<Schematics.IGate>(gateId);
            if (gate == null)
            {
                throw new Exception($"Undefined source gate: {gateId}");
            }

            return ConvertGate(gate);
        }

        /// <summary>
        /// Resolves the id as a stateful gate; the error text is the same as in ConvertGate(Guid).
        /// </summary>
        public Schematics.IStatefulGate ConvertStateFuleGate(Guid gateId)
        {
            Schematics.IStatefulGate gate = SourceWorkspace.GetSchematic<Schematics.IStatefulGate>(gateId);
            if (gate == null)
            {
                throw new Exception($"Undefined source gate: {gateId}");
            }

            return ConvertStateFuleGate(gate);
        }

        public Schematics.IConstant ConvertConstant(Guid constantId)
        {
            Schematics.IConstant constant = SourceWorkspace.GetSchematic<Schematics.IConstant>(constantId);
            if (constant == null)
            {
                throw new Exception($"Undefined source constant: {constantId}");
            }

            return ConvertConstant(constant);
        }

        public Schematics.IFunctionObject ConvertFunctionObject(Guid functionId)
        {
            Schematics.IFunctionObject function = SourceWorkspace.GetSchematic<Schematics.IFunctionObject>(functionId);
            if (function == null)
            {
                throw new Exception($"Undefined source function object: {functionId}");
            }

            return ConvertFunctionObject(function);
        }

        public Schematics.IInternalVariableGetSet ConvertInternalVariableGetSet(Guid internalVariableId)
        {
            Schematics.IInternalVariableGetSet internalVariable = SourceWorkspace.GetSchematic<Schematics.IInternalVariableGetSet>(internalVariableId);
            if (internalVariable == null)
            {
                throw new Exception($"Undefined source internalvariable: {internalVariableId}");
            }

            return ConvertInternalVariableGetSet(internalVariable);
        }

        /// <summary>
        /// Cases are tested top to bottom and the first match wins. A node that is both a stateful
        /// gate and a gate therefore goes to ConvertStateFuleGate, and moving the IGate case above
        /// it would reroute such nodes. Overrides can handle further node kinds and call base for
        /// the rest.
        /// </summary>
        public virtual Schematics.INode ConvertNode(Schematics.INode node)
        {
            switch (node)
            {
                case Schematics.IInput input: return ConvertInput(input);
                case Schematics.IOutput output: return ConvertOutput(output);
                case Schematics.IConstant constant: return ConvertConstant(constant);
                case Schematics.IStatefulGate statefulGate: return ConvertStateFuleGate(statefulGate);
                case Schematics.IGate gate: return ConvertGate(gate);
                case Schematics.IFunctionObject function: return ConvertFunctionObject(function);
                case Schematics.IInternalVariableGetSet internalVariable: return ConvertInternalVariableGetSet(internalVariable);
                // Any node kind not listed above ends here, with its runtime type named in the
                // message.
                default: throw new Exception($"Unknown node type {node.GetType()}");
            }
        }
        #endregion

        #region Abstract Methods
        /// <summary>
        /// Subclass hook that produces the target-side counterpart of a source schema; the Guid
        /// overload only supplies the lookup and the missing-id check.
        /// </summary>
        public abstract Schematics.ISchema ConvertSchema(Schematics.ISchema schema);

        public abstract Schematics.IConnector ConvertConnector(Schematics.IConnector connector);

        public abstract Schematics.IConnection ConvertConnection(Schematics.IConnection connection);

        /// <summary>
        /// Node hooks such as this one are reached both directly by id and through the ConvertNode
        /// dispatch.
        /// </summary>
        public abstract Schematics.IInput ConvertInput(Schematics.IInput input);

        public abstract Schematics.IOutput ConvertOutput(Schematics.IOutput output);

        public abstract Schematics.IGate ConvertGate(Schematics.IGate gate);

        public abstract Schematics.IStatefulGate ConvertStateFuleGate(Schematics.IStatefulGate gate);

        public abstract Schematics.IConstant ConvertConstant(Schematics.IConstant constant);

        public abstract Schematics.IFunctionObject ConvertFunctionObject(Schematics.IFunctionObject function);

        public abstract Schematics.IInternalVariableGetSet ConvertInternalVariableGetSet(Schematics.IInternalVariableGetSet internalVariable);
        #endregion
    }
}
