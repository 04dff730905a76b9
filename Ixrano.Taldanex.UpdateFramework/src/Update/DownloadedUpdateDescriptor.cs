/*
 * Serializable record of one update's numeric Id and file path, whose string form is just the Id.
 */
using System;
using Ixrano.Taldanex.UpdateFramework.Interface;

namespace Ixrano.Taldanex.UpdateFramework.Update
{
    [Serializable]
    public class DownloadedUpdateDescriptor : IUpdateDescriptor
    {
        public int Id { get; set; }

        public string FullPath { get; set; }

        public override string ToString()
        {
            return Id.ToString();
        }
    }
}
