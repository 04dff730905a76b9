/*
 * Holds the five parts of a contract version as settable properties; UpdateFactory.CreateContract
 * builds it from its arguments.
 */
using Ixrano.Taldanex.Infrastructure.TaldanexUpdate;

namespace Ixrano.Taldanex.UpdateFramework
{
    internal class Contract : IContract
    {
        /// <summary>
        /// Values are stored as given, with no checks, so null revision or build strings stay null.
        /// </summary>
        public Contract(int application, int majorNumber, int minorNumber, string revisionNumber, string buildNumber)
        {
            Application = application;
            MajorNumber = majorNumber;
            MinorNumber = minorNumber;
            RevisionNumber = revisionNumber;
            BuildNumber = buildNumber;
        }

        public int Application { get; set; }
        public int MajorNumber { get; set; }
        public int MinorNumber { get; set; }
        public string RevisionNumber { get; set; }
        public string BuildNumber { get; set; }
    }
}
