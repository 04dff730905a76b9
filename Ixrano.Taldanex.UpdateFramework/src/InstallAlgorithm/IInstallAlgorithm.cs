/*
 * Declares one install step from a downloaded file to an install file path, with progress reported
 * through a callback.
 */
namespace Ixrano.Taldanex.UpdateFramework.InstallAlgorithm
{
    using System;
    using Interface;
    public interface IInstallAlgorithm
    {
        void Install(string downloadedFileFullPath, string installFileFullPath, Action<IInstallProgress> installProgress);
    }
}
