/*
 * Declares the file-system operations the update framework works through behind one replaceable
 * interface. These are existence checks, creating, reading, opening, copying, moving and deleting
 * files and directories, and listing directory contents. Paths are passed as plain strings, and
 * ReadFile, OpenFile and CreateFile hand a Stream back to the caller.
 */
using System.IO;

namespace Ixrano.Taldanex.UpdateFramework.FileSystem
{
    public interface IFileSystemCommunicator
    {
        Stream ReadFile(string fullFilePath);
        void DeleteDirectory(string fullDirectoryPath);
        void DeleteFile(string fullFilePath);
        Stream OpenFile(string fullFilePath);
        Stream CreateFile(string fullFilePath);
        void CreateDirectory(string fullDirectoryPath);
        bool FileExists(string fullFilePath);
        bool DirectoryExists(string fullDirectoryPath);
        void Move(string sourceFullPath, string destinationFullPath);
        string[] GetDirectories(string fullDirectoryPath);
        string GetDirectoryName(string fullFilePath);
        void CreateDirectoryIfItDoesNotExist(string fileName);
        void Copy(string sourceFileName, string destFileName, bool overwrite);
        string[] GetFiles(string fullDirectoryPath);
    }
}
