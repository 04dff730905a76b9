/*
 * Converts between a project XML element and an ISProject, logging each attempt and returning null
 * instead of throwing when anything fails. Reading first gets the file format version from
 * GetProjectVersion, then hands the element to ProjectDeserializor for version 1. Writing goes
 * straight to ProjectSerializor.
 */
using System;
using Ixrano.RALSAVIA.Infrastructure.Serialize;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using System.Xml.Linq;
using Ixrano.RALSAVIA.Serialize.Project.Version1;
using Ixrano.Taldanex.LogFramework;


namespace Ixrano.RALSAVIA.Serialize.Project
{
    class ProjectParser : IProjectParser
    {
        public ISProject DeserializeProject(XElement projectElement)
        {
            try
            {
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Deserializing project.");
                ProjectVersion version = GetProjectVersion(projectElement);

                // Any other version falls through to the final null, though GetProjectVersion
                // already throws for unknown strings and the catch below turns that into null.
                if (version == ProjectVersion.Version1)
                {
                    return ProjectDeserializor.DeserializeProject(projectElement);
                }
            }
            catch(Exception ex)
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Failed to deserialize project: " + ex.Message);
                return null;
            }

            return null;
        }

        public XElement SerializeProject(ISProject project)
        {
            try
            {
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Serializing project.");
                // A null project makes the serializor throw ArgumentNullException, which is caught
                // below and ends as null.
                return ProjectSerializor.SerializeProject(project);
            }
            catch (Exception ex)
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Failed to serialize project: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Gets a readable version state of the project.
        /// </summary>
        /// <param name="xElement"></param>
        /// <returns>Version of the read project, supports "Version1" for now</returns>
        static ProjectVersion GetProjectVersion(XElement xElement)
        {
            // A missing ProjectFileVersion element gives an empty string, so such files are read
            // as version 1. Example: "2" throws ArgumentOutOfRangeException.
            string version = Utils.GetOptionalXmlElementValue(xElement, "ProjectFileVersion");

            if (string.IsNullOrEmpty(version))
            {
                return ProjectVersion.Version1;
            }
            else
            {
                switch (version)
                {
                    case "1": return ProjectVersion.Version1;
                    default:
                        throw new ArgumentOutOfRangeException("Unsupported project version: " + version);
                }
            }
        }


    }
}
