/*
 * A project file in the list of recently used files.
 */
using System.IO;

namespace Ixrano.RALSAVIA.Logic
{
    public class RecentFile
    {
        public RecentFile(string fullFilePath)
        {
            FullFilePath = fullFilePath;
        }

        public string FullFilePath { get; }

        public string FileName => Path.GetFileName(FullFilePath);

        public override string ToString() => FullFilePath;
    }
}
