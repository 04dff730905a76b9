/*
 * Tests whether a directory's access-control list can be read, and reports a denied or missing
 * directory as false.
 */
using System;
using System.IO;
using System.Security.AccessControl;

namespace Ixrano.Taldanex.ApplicationFramework
{
    public static class FileSystemUtilities
    {
        public static bool CheckWriteAccessToDirectory(string folderPath)
        {
            try
            {
                // Reading the ACL is the probe. Any exception other than the two caught below
                // reaches the caller.
                new DirectoryInfo(folderPath).GetAccessControl();
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (DirectoryNotFoundException)
            {
                return false;
            }
        }
    }
}
