using System;

namespace Obvavia.Graph
{
    /// <summary>
    /// A graph base.
    /// </summary>
    /// <typeparam name="TParentType">The parent type.</typeparam>
    public interface IGraphBase<TParentType> : IEquatable<IGraphBase<TParentType>>
    {
        /// <summary>
        /// An unique id.
        /// </summary>
        Guid UniqueId { get; }

        /// <summary>
        /// Has parent.
        /// </summary>
        bool HasParent { get; }

        /// <summary>
        /// Parent.
        /// </summary>
        TParentType Parent { get; }
    }
}
