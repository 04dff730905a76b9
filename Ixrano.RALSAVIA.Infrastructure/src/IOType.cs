using System.Diagnostics.CodeAnalysis;

namespace Ixrano.RALSAVIA.Infrastructure
{
    /// <summary>
    /// Contains the different io data types 
    /// </summary>
    public enum IOType
    {
        /// <summary>
        /// I/O data available in Ixrano SDX file.
        /// </summary>
        IxranoState,

        /// <summary>
        /// I/O data not available in Ixrano SDX file.
        /// </summary>
        Other
    }
}
