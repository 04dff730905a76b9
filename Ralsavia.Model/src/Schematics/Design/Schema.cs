/*
 * Design-time schema that edits its underlying language-model schema (BicInterface) and keeps the
 * DesignWorkspace registry in step with it. Each edit goes to BicInterface first and is mirrored
 * into the workspace only when that step succeeds. Connect and CreateNode register the new items,
 * while Disconnect and RemoveNode drop them. The nested Definition holds a schema's name and
 * splits its connector groups by direction.
 */
using System.Collections.Generic;
using System.Linq;
using Ralsavia.Model.Design;
using Ralsavia.Model.Schematics.BIC;
using Ralsavia.Model.Simulation;
using Obvavia.LanguageModel;

using ObvaviaGraph = Obvavia.Graph;

namespace Ralsavia.Model.Schematics.Design
{
    public class Schema : BicSchema
    {
        internal Schema(Obvavia.LanguageModel.ISchema schema, DesignWorkspace ws, Definition template) :
            base(schema, ws)
        {
            Template = template;
        }

        /// <summary>
        /// Gets the <see cref="DesignWorkspace"/> that the object belongs to.
        /// </summary>
        /// <inheritdoc />
        public new DesignWorkspace Workspace => base.Workspace as DesignWorkspace;

        public Definition Template { get; }
        public bool HasErrors => BicInterface.HasErrors;
        /// <summary>
        /// Each read wraps every BicInterface error in a new DesignException and returns a new
        /// array.
        /// </summary>
        public DesignException[] Errors => BicInterface.Errors.Select(ex => new DesignException(ex)).ToArray();

        public void Clear()
        {
            Workspace.RemoveSchematics(this);
            BicInterface.ClearAll();
        }

        public Connection Connect(Connector connector1, Connector connector2)
        {
            var bicConnection = BicInterface.Connect(connector1.BicInterface, connector2.BicInterface);
            // A null from the underlying schema means the connection was refused, so nothing is
            // registered in the workspace.
            if (bicConnection == null) return null;

            return Workspace.CreateConnection(bicConnection);
        }

        public bool Disconnect(Connection connection)
        {
            // The && short-circuits: the workspace entry is removed only if the underlying
            // disconnect succeeded, and false comes back if either step fails.
            return BicInterface.Disconnect(connection.BicInterface) &&
                   Workspace.RemoveSchematic<Connection>(connection);
        }

        public BicNode CreateNode(Node.Definition template)
        {
            var node = BicInterface.CreateAndAddItem(template.BicDefinition);
            if (node == null) return null;

            // Every input connector and then every output connector of the new item is registered
            // before the node itself, and the node wrapper is built with the given template.
            foreach (var connector in node.InputConnectors)
                 Workspace.CreateConnector(connector);

            foreach (var connector in node.OutputConnectors)
                 Workspace.CreateConnector(connector);

            return Workspace.CreateNode(node, template);
        }

        public bool RemoveNode(BicNode node)
        {
            // When the underlying removal fails, the workspace is left untouched. Otherwise the
            // connectors and then the node are unregistered, and only the node's removal result is
            // returned.
            if (!BicInterface.RemoveItem(node.BicInterface))
                return false;
            foreach (var input in node.InputConnectors)
                Workspace.RemoveSchematic<IConnector>(input);
            
            foreach (var output in node.OutputConnectors)
            {
                Workspace.RemoveSchematic<IConnector>(output);
            }

            return Workspace.RemoveSchematic<BicNode>(node);
        }


        public class Definition : Schematic.Definition
        {
            public Definition(string name,
                IEnumerable<ConnectorGroup.Definition> connectors) :
                base(name)
            {
                // Groups are split by Direction. A null connectors sequence throws from Where, and
                // a group with any other direction lands in neither list.
                InputGroups = connectors.Where(c => c.Direction == SignalDirection.Input).ToArray();
                OutputGroups = connectors.Where(c => c.Direction == SignalDirection.Output).ToArray();
            }

            public Definition(string name, params ConnectorGroup.Definition[] connectors) :
                this(name, connectors.AsEnumerable())
            {
            }

            /// <summary>
            /// Each read builds a new definition named ROOT with no groups.
            /// </summary>
            public static Definition Root => new Definition("ROOT");

            public IReadOnlyList<ConnectorGroup.Definition> InputGroups { get; }

            public IReadOnlyList<ConnectorGroup.Definition> OutputGroups { get; }
        }
    }
}
