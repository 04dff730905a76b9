/*
 * Persists the recommended update Ids as data-contract XML, writing the list under the element
 * name Increments. Load returns null both when the file is absent and when its content fails to
 * deserialize, so callers treat either case as having no index. Save writes through the
 * file-system abstraction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Ixrano.Taldanex.UpdateFramework.FileSystem;

namespace Ixrano.Taldanex.UpdateFramework.Update
{
    [Serializable]
    [DataContract]
    internal class UpdatesToHaveIndex
    {
        /// <summary>
        /// A new instance holds an empty list. Data-contract deserialization does not run this
        /// constructor.
        /// </summary>
        public UpdatesToHaveIndex()
        {
            UpdateIds = new List<int>();
        }

        [DataMember(Name = "Increments")]
        public List<int> UpdateIds { get; set; }

        public static UpdatesToHaveIndex Load(string fullFilePath, IFileSystemCommunicator fileSystemCommunicator)
        {
            if (!fileSystemCommunicator.FileExists(fullFilePath))
            {
                return null;
            }

            DataContractSerializer deserializer = new DataContractSerializer(typeof(UpdatesToHaveIndex));
            using (Stream stream = fileSystemCommunicator.ReadFile(fullFilePath))
            {
                try
                {
                    return (UpdatesToHaveIndex)deserializer.ReadObject(stream);
                }
                catch (SerializationException)
                {
                    return null;
                }
            }
        }

        public void Save(string fullFilePath, IFileSystemCommunicator fileSystemCommunicator)
        {
            using (Stream writer = fileSystemCommunicator.CreateFile(fullFilePath))
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(UpdatesToHaveIndex));
                serializer.WriteObject(writer, this);

                writer.Flush();
            }
        }
    }
}
