/*
 * Treats two connections as equal when their sources match: input sources by name, all other
 * sources by unique id. Hashing follows the same split, so equal connections share a hash.
 */
using System.Collections.Generic;
using Ralsavia.Model;
using Ralsavia.Model.Schematics;

namespace Ixrano.RALSAVIA.Logic
{
    internal class ConnectionComparer : IEqualityComparer<IConnection>
    {
        public bool Equals(IConnection x, IConnection y)
        {
            if (x == y) return true;
            if (x == null || y == null) return false;
            // When only x's source is an input, the check falls through to the unique-id
            // comparison.
            if (x.SourceNode is IInput input)
            {
                // If both are inputs, compare their names
                if (y.SourceNode is IInput)
                {
                    return input.Name == ((IInput) y.SourceNode).Name;
                }
            }
            return x.SourceNode.UniqueId == y.SourceNode.UniqueId;
        }

        public int GetHashCode(IConnection obj)
        {
            if (obj == null) return 0;
            
            // Inputs are hashed by their name
            if (obj.SourceNode is IInput input)
            {
                // Hashing by name matches Equals, so inputs with equal names land in the same
                // bucket.
                return input.Name.GetHashCode();
            }

            return obj.SourceNode.UniqueId.GetHashCode();
        }
    }
}
