using System.Diagnostics.CodeAnalysis;

namespace Ixrano.RALSAVIA.Infrastructure
{
    /// <summary>
    /// Contains the different states of a IOData
    /// </summary>
    public enum IxranoState
    {
        /// <summary>
        /// Active in state 1.
        /// </summary>
        Active1 = 0x00000000,

        /// <summary>
        /// Active in state 2.
        /// </summary>
        Active2 = 0x00000001,

        /// <summary>
        /// Not active.
        /// </summary>
        NotActive = 0x00000002,

        /// <summary>
        /// Not available (used for not supported status values).
        /// </summary>
        NotAvailable = 0x00000003,

        /// <summary>
        /// Signal in error.
        /// </summary>
        Error = 0x00000004
    }
}
