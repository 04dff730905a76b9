/*
 * Reads each increment folder's Structure.struct XML and works out which data root folders and
 * database locations the installed increments provide. Interpret drives the work. It first
 * collects both kinds of data root paths across every increment, then picks the PSM database file
 * and the reconfig database folder from the newest increment that declares one that exists. Every
 * helper walks the increments from the highest key to the lowest, so newer increments come first
 * in the lists and win the database choice. Each helper reads the structure file again for every
 * increment it visits.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Ixrano.Taldanex.UpdateFramework.Interface;

namespace Ixrano.Taldanex.UpdateFramework.Update.Interpreter
{
    internal class Taldanex3IncrementInterpreter
    {
        public Taldanex3IncrementInterpreter(SortedList<int, IIncrementDescriptor> updates)
        {
            IdToUpdateDescriptor = updates;
        }

        public SortedList<int, IIncrementDescriptor> IdToUpdateDescriptor { get; set; }

        public Taldanex3IncrementInterpretation Interpret()
        {
            Taldanex3IncrementInterpretation interpretation = new Taldanex3IncrementInterpretation();

            // A null list gives an interpretation whose path lists and databases all stay null. An
            // empty list instead gives empty lists and null databases.
            if (IdToUpdateDescriptor == null)
            {
                return interpretation;
            }

            GetDataIncrementRootPaths(IdToUpdateDescriptor, out List<string> taldanex3DataIncrementRootPaths, out List<string> ralsaviaDataIncrementRootPaths);

            interpretation.Taldanex3DataIncrementRootPaths = taldanex3DataIncrementRootPaths;

            interpretation.RalsaviaDataIncrementRootPaths = ralsaviaDataIncrementRootPaths;

            // Stays null unless some increment supplies an existing PSM database file, because the
            // property is only set on success.
            string pathToPsmDatabase = null;
            if (GetLatestPsmDatabase(ref pathToPsmDatabase, IdToUpdateDescriptor))
            {
                interpretation.PsmDatabase = pathToPsmDatabase;
            }

            string pathToReconfigDatabase = null;
            if (GetLatestReconfigDatabasePath(ref pathToReconfigDatabase, IdToUpdateDescriptor))
            {
                interpretation.ReconfigDatabase = pathToReconfigDatabase;
            }

            return interpretation;
        }

        /// <summary>
        /// Returns the folder that holds the first existing reconfig file, searching newest first.
        /// For example, with keys 3, 7 and 12 where only 7 and 3 declare an existing file, the
        /// folder under increment 7 wins. Unlike the PSM lookup, the result is the directory and
        /// not the file path.
        /// </summary>
        private bool GetLatestReconfigDatabasePath(ref string pathToReconfigDatabase, SortedList<int, IIncrementDescriptor> installedIncrements)
        {
            IOrderedEnumerable<KeyValuePair<int, IIncrementDescriptor>> sortedIncrements = installedIncrements.OrderByDescending(i => i.Key);

            foreach (KeyValuePair<int, IIncrementDescriptor> increment in sortedIncrements)
            {
                // A missing or unreadable Structure.struct makes GetStructure throw. That ends the
                // whole search rather than skipping the increment.
                Structure structure = GetStructure(increment.Value.FullPath);

                // Only a structure whose Item is a StructureIncrementInfo counts, and a null or
                // empty declared path is skipped.
                if (structure?.Item is StructureIncrementInfo incrementInfo && !string.IsNullOrEmpty(incrementInfo.ReconfigDatabasePath))
                {
                    string fullPathToReconfigInfo = Path.Combine(increment.Value.FullPath, incrementInfo.ReconfigDatabasePath);
                    if (File.Exists(fullPathToReconfigInfo))
                    {
                        pathToReconfigDatabase = Path.GetDirectoryName(fullPathToReconfigInfo);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Deserializes Structure.struct from the root of the given increment folder. FileMode.Open
        /// makes a missing file throw instead of creating one.
        /// </summary>
        internal Structure GetStructure(string incrementPath)
        {
            using (FileStream strStructure = new FileStream(Path.Combine(incrementPath, @"Structure.struct"),
                FileMode.Open, FileAccess.Read))
            {
                XmlSerializer structureSerializer = new XmlSerializer(typeof(Structure));
                return (Structure)structureSerializer.Deserialize(strStructure);
            }
        }

        /// <summary>
        /// Same newest-first search as the reconfig lookup, but it returns the full path of the PSM
        /// database file itself.
        /// </summary>
        internal bool GetLatestPsmDatabase(ref string pathToPsmDatabase, SortedList<int, IIncrementDescriptor> installedIncrements)
        {
            IOrderedEnumerable<KeyValuePair<int, IIncrementDescriptor>> sortedIncrements = installedIncrements.OrderByDescending(i => i.Key);

            foreach (KeyValuePair<int, IIncrementDescriptor> increment in sortedIncrements)
            {
                Structure structure = GetStructure(increment.Value.FullPath);

                if (structure?.Item is StructureIncrementInfo incrementInfo && !string.IsNullOrEmpty(incrementInfo.PsmDataBasePath))
                {
                    string fullPathToPsmInfo = Path.Combine(increment.Value.FullPath, incrementInfo.PsmDataBasePath);
                    if (File.Exists(fullPathToPsmInfo))
                    {
                        pathToPsmDatabase = fullPathToPsmInfo;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collects every existing data root directory declared for each data kind, newest
        /// increment first. One increment may add to both lists or to neither. Declared paths whose
        /// directory is missing are dropped without error.
        /// </summary>
        internal void GetDataIncrementRootPaths(SortedList<int, IIncrementDescriptor> increments, out List<string> taldanex3DataIncrementRootPaths, out List<string> ralsaviaDataIncrementRootPaths)
        {
            // Both lists are created before the loop, so callers get non-null lists even when no
            // increment qualifies.
            taldanex3DataIncrementRootPaths = new List<string>();
            ralsaviaDataIncrementRootPaths = new List<string>();

            IOrderedEnumerable<KeyValuePair<int, IIncrementDescriptor>> sortedIncrements = increments.OrderByDescending(i => i.Key);

            foreach (KeyValuePair<int, IIncrementDescriptor> increment in sortedIncrements)
            {
                Structure structure = GetStructure(increment.Value.FullPath);

                if (structure?.Item is StructureIncrementInfo incrementInfo)
                {
                    if (!string.IsNullOrEmpty(incrementInfo.Taldanex3DataBasePath))
                    {
                        // The declared path is taken relative to the increment folder, so folder
                        // I\12 with declared path Data gives I\12\Data. An absolute declared path
                        // replaces the folder entirely, as Path.Combine does.
                        string taldanex3DataBasePath = Path.Combine(increment.Value.FullPath, incrementInfo.Taldanex3DataBasePath);

                        if (Directory.Exists(taldanex3DataBasePath))
                        {
                            taldanex3DataIncrementRootPaths.Add(taldanex3DataBasePath);
                        }
                    }

                    if (!string.IsNullOrEmpty(incrementInfo.RalsaviaDatabasePath))
                    {
                        string ralsaviaDataBasePath = Path.Combine(increment.Value.FullPath, incrementInfo.RalsaviaDatabasePath);

                        if (Directory.Exists(ralsaviaDataBasePath))
                        {
                            ralsaviaDataIncrementRootPaths.Add(ralsaviaDataBasePath);
                        }
                    }
                }
            }
        }
    }
}
