using System;

namespace Obvavia.Database
{
    /// <summary>
    /// Used for signal the state of a history.
    /// </summary>
    [Serializable]
    public enum VersionStatus
    {
        /// <summary>
        /// Full support.
        /// </summary>
        FullSupport,

        /// <summary>
        /// Support for old ECU.
        /// </summary>
        UnsupportedFeatures,

        /// <summary>
        /// No support.
        /// </summary>
        NoSupport
    }
}
