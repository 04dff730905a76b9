/*
 * Reports whether the current process token holds the built-in Administrators role, which under
 * UAC means it runs elevated.
 */
using System.Security.Principal;

namespace CustomLanguagesInstaller
{
    static class Core
    {
        public static bool IsElevated
        {
            get
            {
                WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }

}
