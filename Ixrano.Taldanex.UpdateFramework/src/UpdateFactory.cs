/*
 * Creates the update framework's objects and also interprets sorted increments as a Taldanex3
 * increment.
 */
using System;
using System.Collections.Generic;
using Ixrano.Taldanex.Infrastructure.TaldanexUpdate;
using Ixrano.Taldanex.UpdateFramework.Exceptions;
using Ixrano.Taldanex.UpdateFramework.FileSystem;
using Ixrano.Taldanex.UpdateFramework.Interface;
using Ixrano.Taldanex.UpdateFramework.Update.Interpreter;

namespace Ixrano.Taldanex.UpdateFramework
{
    public class UpdateFactory : IUpdateFactory
    {
        public IUpdateHandler GetUpdateHandler(string updatePath, IFileSystemCommunicator fileSystem, IContract contract)
        {
            // The same file system object is shared by the installer and its zip algorithm, while
            // UpdateDownloader makes its own. BasePath is set to updatePath, so copied application
            // files land under the update path.
            return new Update.UpdateHandler(updatePath, fileSystem, contract, new UpdateDownloader(), new UpdateInstaller(fileSystem, new InstallAlgorithm.ZipFileInstallAlgorithm(fileSystem)){BasePath = updatePath});
        }

        public IContract CreateContract(int application, int majorNumber, int minorNumber, string revisionNumber, string buildNumber)
        {
            return new Contract(application, majorNumber, minorNumber, revisionNumber, buildNumber);
        }

        /// <summary>
        /// Any failure while building the interpreter or running Interpret comes back as
        /// UpdateFrameworkException with the original as inner exception.
        /// </summary>
        public static ITaldanex3IncrementInterpretation InterpreteAsTaldanex3Increment(SortedList<int, IIncrementDescriptor> increments)
        {
            try
            {
                var incrementInterpreter = new Taldanex3IncrementInterpreter(increments);
                return incrementInterpreter.Interpret();
            }
            catch (Exception e)
            {
                throw new UpdateFrameworkException("Unable to inteprete increments.", e);
            }
        }
    }
}
