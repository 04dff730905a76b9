using Ralsavia.Model.Schematics.Simulation;

namespace Ralsavia.Model.Simulation.Algorithms
{
    /// <summary>
    /// The <see cref="VisitInfo"/> class is used to pair
    /// a node and its visitation order.
    /// </summary>
    internal class VisitInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VisitInfo"/> class.
        /// </summary>
        /// <param name="node">The target node</param>
        /// <param name="order">The visitation order</param>
        public VisitInfo(Node node, VisitOrder order)
        {
            Node = node;
            Order = order;
        }

        /// <summary>
        /// Gets the node.
        /// </summary>
        /// <value>
        /// The node.
        /// </value>
        public Node Node { get; }

        /// <summary>
        /// Gets the visitation order.
        /// </summary>
        /// <value>
        /// The visitation order.
        /// </value>
        public VisitOrder Order { get; }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"{Node}:{Order}";
        }
    }
}
