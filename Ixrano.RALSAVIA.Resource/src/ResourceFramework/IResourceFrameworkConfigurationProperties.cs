using System.Collections.Generic;

namespace ResourceFramework
{
    /// <summary>
    /// The settings the resource framework reads its data source from.
    /// </summary>
    public interface IResourceFrameworkConfigurationProperties
    {
        /// <summary>
        /// Name of the data set: the folder under DataSourceRootPath that holds its files.
        /// </summary>
        string DataSource { get; }

        /// <summary>
        /// Folder holding the data sets; a relative path is taken from the application's folder.
        /// </summary>
        string DataSourceRootPath { get; }

        /// <summary>
        /// Roots of installed data increments, read after DataSourceRootPath in this order; may be null.
        /// </summary>
        List<string> DataIncrementRootPaths { get; }
    }
}
