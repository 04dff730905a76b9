/*
 * Declares the internal unpacking step, which takes a temporary and a successful install path, a
 * downloaded file and a progress callback.
 */
using System;
using Ixrano.Taldanex.UpdateFramework.Interface;

namespace Ixrano.Taldanex.UpdateFramework
{
    internal interface IUpdateInstaller
    {
        string BasePath { get;  set; }
        void UnpackUpdate(string temporaryInstallPath, string successfullInstallPath, string downloadedFilePath, Action<IInstallProgress> installProgress);
    }
}
