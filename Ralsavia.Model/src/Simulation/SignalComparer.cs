/*
 * Treats two signals as the same when their Ids match, whatever their values, so a set or
 * dictionary built with this comparer holds one signal per Id.
 */
using System.Collections.Generic;

namespace Ralsavia.Model.Simulation
{
    public class SignalComparer : IEqualityComparer<ISignal>
    {
        public bool Equals(ISignal x, ISignal y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }
            return x.Id == y.Id;
        }

        public int GetHashCode(ISignal obj)
        {
            return obj.Id.GetHashCode();
        }
    }
}
