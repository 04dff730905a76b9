/*
 * Saves the recommended update Ids and uses them to filter updates found on disk. Filtering walks
 * the saved Ids in ascending order and stops at the first Id that has no matching update, so only
 * an unbroken leading run of the index survives. Updates on disk that the index does not list are
 * never returned.
 */
using System.Collections.Generic;
using System.Linq;
using Ixrano.Taldanex.UpdateFramework.FileSystem;
using Ixrano.Taldanex.UpdateFramework.Interface;

namespace Ixrano.Taldanex.UpdateFramework.Update
{
    internal class UpdatesToHaveIndexClerk : IUpdatesToHaveIndexClerk
    {
        private readonly string _indexFilePath;

        public UpdatesToHaveIndexClerk(string indexFilePath, IFileSystemCommunicator fileSystem)
        {
            _indexFilePath = indexFilePath;
            FileSystemCommunicator = fileSystem;
        }

        internal IFileSystemCommunicator FileSystemCommunicator { get; set; }

        public void UpdateUpdatesToHaveIndex(List<int> updateIds)
        {
            UpdatesToHaveIndex toHaveIndex = new UpdatesToHaveIndex
            {
                UpdateIds = updateIds,
            };

            toHaveIndex.Save(_indexFilePath, FileSystemCommunicator);
        }

        /// <summary>
        /// A missing index file gives an empty result, so nothing counts as installed until an
        /// index has been saved.
        /// </summary>
        public SortedList<int, T> FilterUpdates<T>(List<T> updatesToFilter)
            where T : IUpdateDescriptor
        {
            if (!FileSystemCommunicator.FileExists(_indexFilePath))
            {
                return new SortedList<int, T>();
            }

            UpdatesToHaveIndex updates = UpdatesToHaveIndex.Load(_indexFilePath, FileSystemCommunicator);

            return FilterUpdatesInternal<T>(updatesToFilter, updates);
        }

        internal SortedList<int, T> FilterUpdatesInternal<T>(List<T> updatesToFilter, UpdatesToHaveIndex updatesOrderIndex)
            where T : IUpdateDescriptor
        {
            if (updatesToFilter == null || updatesOrderIndex == null)
            {
                return new SortedList<int, T>();
            }

            List<int> orderOfUpdates = updatesOrderIndex.UpdateIds.OrderBy(i => i).ToList();

            List<T> updates = updatesToFilter.OrderBy(i => i.Id).ToList();

            SortedList<int, T> returnList = new SortedList<int, T>();

            // For example, index 3, 5 and 8 with updates 3 and 8 on disk returns only 3, because 5
            // is absent and the walk stops there. A duplicate Id in the index makes Add throw.
            foreach (int incrementInOrder in orderOfUpdates)
            {
                T updateInOrder = updates.FirstOrDefault(i => i.Id == incrementInOrder);

                if (updateInOrder == null)
                {
                    break;
                }

                returnList.Add(updateInOrder.Id, updateInOrder);
            }

            return returnList;
        }
    }
}
