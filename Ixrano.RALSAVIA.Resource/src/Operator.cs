/*
 * Immutable operator entry built by ResourceManager.GetOperatorList, holding an operator's name
 * together with presentation, description and group data taken from its enclosing group.
 */
using Ixrano.RALSAVIA.Infrastructure.Resource;

namespace Ixrano.RALSAVIA.Resource
{
    internal class Operator : IOperator
    {
        #region Internal Constructors

        /// <summary>
        /// The parameter order differs from the property order: group description comes third and
        /// group name comes last, so callers must pass arguments by position with care.
        /// </summary>
        internal Operator(string name, string namePresentation, string groupDescription, string description, string groupName)
        {
            Name = name;
            NamePresentation = namePresentation;
            GroupName = groupName;
            Description = description;
            GroupDescription = groupDescription;
        }

        #endregion

        public string Name { get; }

        public string NamePresentation { get; }

        public string Description { get; }

        public string GroupDescription { get; }

        public string GroupName { get; }
    }
}
