using System;
using System.Collections.Generic;
using System.Linq;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Workspaces.Simulation;

namespace Ralsavia.Model.Schematics.Simulation
{
    /// <summary>
    /// Domain-level implementation class defining a schema.
    /// </summary>
    public class Schema : ISchema
    {
        /// <summary>A function schema</summary>
        internal Schema(Guid id, Guid? parentId, SimulationWorkspace ws)
        {
            UniqueId = id;
            ParentId = parentId;
            Workspace = ws;
        }

        #region Implementation of ISchema

        /// <summary>Mandatory for external schemas</summary>
        public string SchemaName { get; }

        /// <summary>optional for external schemas</summary>
        public string SchemaDescription { get; }

        #endregion
        
        #region Implementation of ISchematic

        /// <summary>The unique id</summary>
        public Guid UniqueId { get; }

        /// <summary>the id of the parent schematic, if any</summary>
        public Guid? ParentId { get; }

        /// <summary>The workspace</summary>
        public Workspace Workspace { get; }

        /// <summary>Parent, if any</summary>
        public ISchematic Parent => Workspace.GetSchematic(ParentId);

        #endregion

        #region Implementation of schematic collector

        /// <summary>All schematics for this scope</summary>
        public IEnumerable<ISchematic> Schematics => Workspace.Schematics.Where(x => x.Parent != null && x.Parent.UniqueId.Equals(UniqueId));

        /// <summary>All gates for this scope</summary>
        public IEnumerable<IGate> Gates => Schematics.OfType<IGate>();

        /// <summary>All inputs for this scope</summary>
        public IEnumerable<IInput> Inputs => Schematics.OfType<IInput>();

        /// <summary>All outputs for this scope</summary>
        public IEnumerable<IOutput> Outputs => Schematics.OfType<IOutput>();

        /// <summary>All connections for this scope</summary>
        public IEnumerable<IConnection> Connections => Schematics.OfType<IConnection>();

        /// <summary>All nodes for this scope</summary>
        public IEnumerable<INode> Nodes => Schematics.OfType<INode>();

        /// <summary>All function objects for this scope</summary>
        public IEnumerable<IFunctionObject> FunctionObjects => Schematics.OfType<IFunctionObject>();

        /// <summary>All internal variables get/set signals</summary>
        public IEnumerable<IInternalVariableGetSet> InternalVariableGetSet => Schematics.OfType<IInternalVariableGetSet>();

        /// <summary>Recursively iterates over all schemas and collects the schematics of the given type.</summary>
        /// <typeparam name="T">The type to search for</typeparam>
        public IEnumerable<T> GetDeepSchematics<T>() where T: ISchematic
        {
            foreach (var schematic in Schematics)
            {
                if (schematic is IFunctionObject fo && fo.Schema != null)
                {
                    foreach (var iteration in fo.Schema.GetDeepSchematics<T>())
                    {
                        yield return iteration;
                    }
                }

                if (schematic is T spincle)
                {
                    yield return spincle;
                }
            }
        }

        public bool Equals(ISchematic other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null) return false;
            return UniqueId.Equals(other.UniqueId);
        }
    }
    #endregion
}
