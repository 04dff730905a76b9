using System;
using System.Collections.Generic;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Compares If two inputoutputs are equal or not.
    /// </summary>
    internal class IoEqualityComparer : IEqualityComparer<InputOutput>
    {
        public bool Equals(InputOutput x, InputOutput y)
        {
            return x?.Name.Equals(y?.Name) ?? false;
        }

        public int GetHashCode(InputOutput obj)
        {
            return obj?.Name.GetHashCode() ?? 0;
        }
    }
}
