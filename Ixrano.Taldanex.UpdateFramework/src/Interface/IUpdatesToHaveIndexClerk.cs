/*
 * Declares the internal keeper of an index of updates to have, refreshed from increment ids.
 */
namespace Ixrano.Taldanex.UpdateFramework.Interface
{
    using System.Collections.Generic;

    internal interface IUpdatesToHaveIndexClerk
    {
        void UpdateUpdatesToHaveIndex(List<int> incrementIds);
        /// <summary>
        /// T must implement IUpdateDescriptor, and the result is a SortedList keyed by int.
        /// </summary>
        SortedList<int, T> FilterUpdates<T>(List<T> updatesToFilter) where T : IUpdateDescriptor;
    }
}
