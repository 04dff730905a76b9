/*
 * Builds three folder paths under a RALSAVIA folder in the user's personal documents folder. They
 * are computed once, on first use of the class, and shared read-only.
 */
using System;
using System.IO;

namespace Ixrano.RALSAVIA.Infrastructure
{
    public class CommonPaths
    {
        /// <summary>
        /// The backslash inside each relative part makes a Windows-style nested subfolder.
        /// </summary>
        public static readonly string ProjectFilesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "RALSAVIA\\MyProjectFiles");
        public static readonly string LogicDiagramLibraryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "RALSAVIA\\MyLogicDiagramFiles");
        public static readonly string SignalDefinitionsLibraryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "RALSAVIA\\MySignalDefinitionsFiles");
    }
}
