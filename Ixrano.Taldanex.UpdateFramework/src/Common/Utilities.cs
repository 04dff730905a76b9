/*
 * Formats a contract's five version parts as one dot-separated string and returns an empty string
 * for a null contract.
 */
using Ixrano.Taldanex.Infrastructure.TaldanexUpdate;

namespace Ixrano.Taldanex.UpdateFramework.Common
{
    internal class Utilities
    {
        public string CreateContractVersionString(IContract contractVersion)
        {
            if (contractVersion == null)
            {
                return string.Empty;
            }

            // Example: application 3, major 1, minor 2, revision "0", build "15" gives
            // "3.1.2.0.15".
            return string.Format("{0}.{1}.{2}.{3}.{4}", contractVersion.Application, contractVersion.MajorNumber, contractVersion.MinorNumber, contractVersion.RevisionNumber, contractVersion.BuildNumber);
        }
    }
}
