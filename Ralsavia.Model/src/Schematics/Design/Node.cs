/*
 * Holds the fixed description of a node type: the underlying graph item and its connector groups.
 * The groups are split once at construction into input and output lists by direction, and lookups
 * by usage search only the list of the requested direction.
 */
using System.Collections.Generic;
using System.Linq;
using Ralsavia.Model.Design;
using ObvaviaGraph = Obvavia.Graph;

namespace Ralsavia.Model.Schematics.Design
{
    public abstract class Node
    {
        protected Node()
        {
        }

        public class Definition : Schematic.Definition
        {
            /// <summary>
            /// Params overload for listing groups inline; forwards to the enumerable constructor.
            /// </summary>
            internal Definition(
                ObvaviaGraph.IItem bicDefinition,
                string name,
                params ConnectorGroup.Definition[] groups) :
                this(bicDefinition, name, groups.AsEnumerable())
            {
            }

            internal Definition(
                ObvaviaGraph.IItem bicDefinition,
                string name,
                IEnumerable<ConnectorGroup.Definition> groups) :
                base(name)
            {
                BicDefinition = bicDefinition;
                // The groups enumerable is read only once, here, and the filtered lists below are
                // built from this array. A group whose direction is neither Input nor Output
                // appears only in Groups.
                Groups = groups.ToArray();
                InputGroups = Groups.Where(c => c.Direction == SignalDirection.Input).ToArray();
                OutputGroups = Groups.Where(c => c.Direction == SignalDirection.Output).ToArray();
            }

            internal ObvaviaGraph.IItem BicDefinition { get; }

            public IReadOnlyList<ConnectorGroup.Definition> Groups { get; }
            public IReadOnlyList<ConnectorGroup.Definition> InputGroups { get; }
            public IReadOnlyList<ConnectorGroup.Definition> OutputGroups { get; }

            public ConnectorGroup.Definition GetInputGroup(ConnectorUsage usage)
            {
                // Returns null when no input group has this usage, and SingleOrDefault throws if
                // two do.
                return InputGroups.SingleOrDefault(x => x.Usage == usage);
            }

            public ConnectorGroup.Definition GetOutputGroup(ConnectorUsage usage)
            {
                return OutputGroups.SingleOrDefault(x => x.Usage == usage);
            }
        }
    }
}
