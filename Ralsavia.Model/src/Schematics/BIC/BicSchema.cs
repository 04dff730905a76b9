/*
 * Presents an Obvavia language-model schema as an ISchema inside a workspace. The wrapped schema
 * is kept, and each collection is built lazily on every enumeration. It walks the underlying
 * items, connectors, connections, operators or function objects and asks the Workspace for the
 * schematic with the same UniqueId. Results therefore depend on what the workspace has registered
 * under those ids.
 */
using Obvavia.Graph;
using Obvavia.LanguageModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralsavia.Model.Schematics.BIC
{
    public class BicSchema : BicSchematic, ISchema
    {
        internal BicSchema(Obvavia.LanguageModel.ISchema schema, Workspace ws) : base(ws)
        {
            BicInterface = schema;
        }

		internal Obvavia.LanguageModel.ISchema BicInterface { get; }

		public string SchemaName { get; set; }

		public string SchemaDescription { get; set; }

        public override Guid UniqueId => BicInterface.UniqueId;

		/// <summary>
		/// The wrapped parent is converted to IItem; if that conversion gives null, the workspace
		/// is asked for a null id.
		/// </summary>
		public override ISchematic Parent => Workspace.GetSchematic(BicInterface.Parent.Convert<IItem>()?.UniqueId);

        /// <summary>
        /// Each item is yielded first, then its input connectors, then its output connectors, and
        /// all connections come last. For example, an item with two inputs and one output produces
        /// four entries before the next item starts.
        /// </summary>
        public IEnumerable<ISchematic> Schematics
        {
            get
            {
                foreach (IItem node in BicInterface.Items)
                {
                    yield return Workspace.GetSchematic(node.UniqueId);

                    foreach (Obvavia.Graph.IConnector node_input in node.InputConnectors)
                    {
                        yield return Workspace.GetSchematic(node_input.UniqueId);
                    }

                    foreach (Obvavia.Graph.IConnector node_output in node.OutputConnectors)
                    {
                        yield return Workspace.GetSchematic(node_output.UniqueId);
                    }
                }

                foreach (Obvavia.Graph.IConnection connection in BicInterface.Connections)
                {
                    yield return Workspace.GetSchematic(connection.UniqueId);
                }
            }
        }

        public IEnumerable<IGate> Gates => BicInterface.Operators.Select(x => Workspace.GetSchematic<IGate>(x.UniqueId));
        
        public IEnumerable<IInput> Inputs => BicInterface.Inputs.Select(x => Workspace.GetSchematic<IInput>(x.UniqueId));
        
        public IEnumerable<IOutput> Outputs => BicInterface.Outputs.Select(x => Workspace.GetSchematic<IOutput>(x.UniqueId));
        
        public IEnumerable<IConnection> Connections => BicInterface.Connections.Select(x => Workspace.GetSchematic<IConnection>(x.UniqueId));
        
        public IEnumerable<INode> Nodes => BicInterface.Items.Select(x => Workspace.GetSchematic<INode>(x.UniqueId));
        
        /// <summary>
        /// Gives the same connectors as Schematics, in the same order of inputs before outputs for
        /// each item, but typed as IConnector.
        /// </summary>
        public IEnumerable<IConnector> Connectors => BicInterface.Items.SelectMany(x => x.InputConnectors.Concat(x.OutputConnectors))
                                                                       .Select(x => Workspace.GetSchematic<IConnector>(x.UniqueId));

		public IEnumerable<IFunctionObject> FunctionObjects => BicInterface.FunctionObjects.Select(x => Workspace.GetSchematic<IFunctionObject>(x.UniqueId));
        
		/// <summary>
		/// For each schematic, a function object that has a schema first contributes the matches
		/// from its nested schema, and then the item itself if it is a T. A matching function
		/// object therefore comes after its own contents.
		/// </summary>
		public IEnumerable<T> GetDeepSchematics<T>() where T : ISchematic
        {
            foreach (ISchematic item in Schematics)
            {
                if (item is IFunctionObject func && func.Schema != null)
                {
                    foreach (T elem in func.Schema.GetDeepSchematics<T>())
                    {
                        yield return elem;
                    }
                }

                if (item is T target)
                {
                    yield return target;
                }
            }
        }
    }
}
