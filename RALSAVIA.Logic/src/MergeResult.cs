/*
 * The outcome of merging a project, a logic diagram or signal definitions into the open project.
 */
namespace Ixrano.RALSAVIA.Logic
{
    public enum MergeResult
    {
        Success,
        Failed,
        /// <summary>The merged file was made for a bus while the project is not.</summary>
        ExportProjectProductTypeDiffers,
        /// <summary>The merged file was made for a truck (or another type) while the project is not.</summary>
        ImportProjectProductTypeDiffers,
        /// <summary>The project has too few free identifiers for the merged internal variables.</summary>
        ResourceOutOfBounds
    }
}
