/*
 * Checks whether a drive has at least 2 GiB of free space and reports the amount it measured.
 */
using System;
using System.IO;

namespace Ixrano.Taldanex.UpdateRunner
{
    internal static class Utilities
    {
        private const double RequiredFreeDiskSpaceGb = 2;

        public static bool HasEnoughFreeDisk(string drive, out double availableDiskSpaceGb)
        {
            // When drive is null or empty, the root of the current directory is used instead.
            var driveInfo = new DriveInfo(string.IsNullOrEmpty(drive) ? Path.GetPathRoot(Environment.CurrentDirectory) : drive);
            // Bytes are divided by 1024³ and rounded to two decimals, so 2,145,000,000 bytes gives
            // about 1.998, which rounds to 2.0 and passes the check.
            availableDiskSpaceGb = Math.Round(driveInfo.AvailableFreeSpace / (1024.0 * 1024 * 1024), 2);
            return availableDiskSpaceGb >= RequiredFreeDiskSpaceGb;
        }
    }
}
