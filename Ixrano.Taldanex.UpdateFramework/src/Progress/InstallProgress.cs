/*
 * Holds one install progress report as Progress out of Total.
 */
using Ixrano.Taldanex.UpdateFramework.Interface;

namespace Ixrano.Taldanex.UpdateFramework.Progress
{
    internal class InstallProgress : IInstallProgress
    {
        public long Progress { get; set; }
        public long Total { get; set; }
    }
}
