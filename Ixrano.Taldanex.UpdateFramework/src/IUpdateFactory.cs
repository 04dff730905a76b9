/*
 * Declares the factory that builds an update handler from an update path, a file-system
 * communicator and a contract. It also builds contracts from an application number and version
 * parts.
 */
using Ixrano.Taldanex.Infrastructure.TaldanexUpdate;
using Ixrano.Taldanex.UpdateFramework.FileSystem;
using Ixrano.Taldanex.UpdateFramework.Interface;

namespace Ixrano.Taldanex.UpdateFramework
{
    public interface IUpdateFactory
    {
        IUpdateHandler GetUpdateHandler(string updatePath, IFileSystemCommunicator fileSystem, IContract contract);
        /// <summary>
        /// Application, major and minor are ints, while revision and build are strings.
        /// </summary>
        IContract CreateContract(int application, int majorNumber, int minorNumber, string revisionNumber, string buildNumber);
    }
}
