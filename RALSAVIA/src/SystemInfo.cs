/*
 * Writes a snapshot of host facts to the common log handler. LogSystemInfo first queries WMI
 * (Win32_PageFileUsage and Win32_OperatingSystem) and stores a memory summary in MemoryString and
 * the OS language id in _osLanguage. It then calls the WriteToLog helpers in a fixed order:
 * header, locale, OS and service pack, memory, and finally user, machine and power details. The
 * helpers read that shared static state, so they only log useful values after the queries in
 * LogSystemInfo have run. PowerState has the kernel32 GetSystemPowerStatus call fill its fields in
 * place, then logs the AC line and battery status.
 */
using System;
using System.Globalization;
using System.Management;
using System.Runtime.InteropServices;

using Ixrano.Taldanex.LogFramework;

namespace Ixrano.RALSAVIA.Application
{
    /// <summary>
    /// Reads system information.
    /// </summary>
    internal class SystemInfo
    {
        /// <summary>
        /// Holds the page file text followed by the physical and virtual memory text. It is reset
        /// to empty at the start of every LogSystemInfo call and stays empty if either WMI query
        /// throws.
        /// </summary>
        public static string MemoryString { get; private set; }

        /// <summary>
        /// Numeric OS language id read from the OSLanguage property. While it is 0,
        /// WriteToLogOSLanguage skips the culture lookup.
        /// </summary>
        private static int _osLanguage;

        /// <summary>
        /// This method dumps the system log file with information about the os language,
        /// operating system, memory, page file and also other environment information.
        /// </summary>
        public static void LogSystemInfo()
        {
            // Clearing first means text from an earlier call cannot survive a failed query,
            // because the new value is only assigned after both queries succeed.
            MemoryString = string.Empty;
            try
            {
                var memory = string.Empty;
                var wmiSearchPageFile = new ManagementObjectSearcher(new ObjectQuery("SELECT AllocatedBaseSize FROM Win32_PageFileUsage"));
                // If there are several page file instances, each pass overwrites memory, so only
                // the last size is kept.
                foreach (var managementObject in wmiSearchPageFile.Get())
                {
                    memory = string.Format("Memory: " + "Page File size: {0} (Mb) ", managementObject["AllocatedBaseSize"]);
                }

                var wmiSearchMemory = new ManagementObjectSearcher(new ObjectQuery("SELECT * FROM Win32_OperatingSystem"));
                // The operating system text is appended to the page file text rather than
                // replacing it.
                foreach (ManagementObject managementObject in wmiSearchMemory.Get())
                {
                    memory += string.Format("Total physical memory: {0} (kb) Total virtual memory: {1} (kb) Available vritual memory: {2} (kb)", managementObject["TotalVisibleMemorySize"], managementObject["TotalVirtualMemorySize"], managementObject["FreeVirtualMemory"]);
                    _osLanguage = int.Parse(managementObject["OSLanguage"].ToString());
                }

                // Assigned only after both queries have finished, so WriteToLogMemory sees either
                // the full text or nothing.
                MemoryString = memory;

                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Application Info");

                // Must come after the queries above, because it reads _osLanguage, just as
                // WriteToLogMemory reads MemoryString.
                WriteToLogOSLanguage();

                WriteToLogOSProductSuite();

                WriteToLogMemory();

                WriteToLogOther();

            }
            catch (Exception)
            {
                // Reached by any exception from the queries, from WriteToLogOSProductSuite, or
                // from the unguarded lines of WriteToLogOther. Any helpers not yet called are then
                // skipped.
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("System information could not be found");
            }
        }

        private static void WriteToLogOSLanguage()
        {
            try
            {
                // A value of 0 means the query never set a language, so the lookup is skipped and
                // only the UI culture is logged.
                if (_osLanguage > 0)
                {
                    // An id that CultureInfo does not recognise throws; the catch below turns this
                    // into a serious log entry.
                    var windowsCultureInfo = new CultureInfo(_osLanguage);
                    LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Locale installed: " + windowsCultureInfo.DisplayName);
                }
            }
            catch (Exception)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Could not find installed OS language");
            }
            finally
            {
                // Runs in finally, so the current thread's UI culture is logged whether the OS
                // locale was logged, skipped or failed.
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Locale RALSAVIA: " + System.Threading.Thread.CurrentThread.CurrentUICulture.DisplayName);
            }
        }

        private static void WriteToLogOSProductSuite()
        {
            var osVersion = Environment.OSVersion;
            // Guards against a null Version by printing an empty string after "Version: ".
            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("OS: " + osVersion.VersionString + " Version: " + (osVersion.Version != null ? osVersion.Version.ToString() : ""));

            // Get system data from WMI
            var os = string.Empty;
            var sp = string.Empty;
            var majorVersion = string.Empty;
            var minorVersion = string.Empty;

            // The same WMI class is queried again here instead of reusing the earlier result. A
            // null Caption or service pack property throws out to the catch in LogSystemInfo.
            var wmiSearch = new ManagementObjectSearcher(new ObjectQuery("SELECT * FROM Win32_OperatingSystem"));
            foreach (ManagementObject managementObject in wmiSearch.Get())
            {
                os = managementObject["Caption"].ToString();
                majorVersion = managementObject["ServicePackMajorVersion"].ToString();
                minorVersion = managementObject["ServicePackMinorVersion"].ToString();
                // For example, major "1" and minor "0" give "1.0".
                sp = majorVersion + "." + minorVersion;
            }

            // With no instance, sp stays empty; with "0.0" there is no service pack. Both cases
            // are logged as "-".
            if (string.IsNullOrEmpty(sp) || (majorVersion.Equals("0") && minorVersion.Equals("0")))
            {
                sp = "-";
            }

            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(string.Format("Windows Version: {0} Service Pack: {1}", os, sp));
        }

        private static void WriteToLogMemory()
        {
            // Skipped when the WMI queries failed and left MemoryString empty.
            if (!string.IsNullOrEmpty(MemoryString))
            {
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(MemoryString);
            }
        }

        private static void WriteToLogOther()
        {
            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("User name: " + Environment.UserName);

            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("User domain name: " + Environment.UserDomainName);

            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Version of CLR: " + Environment.Version);
            // WorkingSet is read at the moment of this call, so it reflects memory use during
            // logging, not at startup.
            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Working memory at current time: " + Environment.WorkingSet.ToString() + " bytes");

            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Machine name: " + Environment.MachineName);
            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("No of processor: " + Environment.ProcessorCount);
            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Current direcory: " + Environment.CurrentDirectory);

            // This inner catch keeps a power query failure out of the outer catch in
            // LogSystemInfo, and logs it only at developer level.
            try
            {
                // Power state 
                PowerState.GetPowerState().Log();
            }
            catch (Exception)
            {
                LogHandlerFactory.CommonLogHandler.WriteDeveloperLogEvent("Could not get power digitalState.");
            }
        }

        /// <summary>
        /// Byte-sized so it matches the first field of the native power status struct.
        /// </summary>
        public enum AcLineStatus : byte
        {
            Offline = 0,
            Online = 1,
            Unknown = 255
        }

        /// <summary>
        /// Values can combine; for example High and Charging together are 9, which ToString prints
        /// as "High, Charging".
        /// </summary>
        [Flags]
        public enum BatteryFlag : byte
        {
            High = 1,
            Low = 2,
            Critical = 4,
            Charging = 8,
            NoSystemBattery = 128,
            Unknown = 255
        }

        /// <summary>
        /// Content of PowerState class is copied from
        /// http://www.pinvoke.net/default.aspx/kernel32.getsystempowerstatus
        /// since p/invoke does not seem to agree with Microsoft.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class PowerState
        {
            /// <summary>
            /// Field order and sizes must match the native struct exactly (four bytes, then two
            /// ints) for sequential marshalling; reordering or resizing them would corrupt the
            /// values.
            /// </summary>
            public AcLineStatus ACLineStatus;
            public BatteryFlag BatteryFlag;
            public byte BatteryLifePercent;
            public byte Reserved1;
            public int BatteryLifeTime;
            public int BatteryFullLifeTime;

            /// <summary>
            /// PowerState is a class, so it is passed by reference and the native call writes
            /// straight into the instance's fields.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("Kernel32",
            EntryPoint = "GetSystemPowerStatus")]
            private extern static bool GetSystemPowerStatusRef(PowerState sps);

            /// <summary>
            /// Private, so an instance can only be obtained through GetPowerState, already filled
            /// by the native call.
            /// </summary>
            private PowerState()
            {
            }

            public static PowerState GetPowerState()
            {
                var powerState = new PowerState();
                // A false return from the native call leads to the exception below, which the
                // caller in WriteToLogOther catches.
                if (GetSystemPowerStatusRef(powerState))
                    return powerState;

                throw new System.ApplicationException("Unable to get power digitalState");
            }

            public void Log()
            {
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("AC Line: " + ACLineStatus.ToString());
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Battery: " + BatteryFlag.ToString());

                // Compares the whole flags value, so the percentage is left out only when the
                // value is exactly NoSystemBattery (128).
                if (BatteryFlag != BatteryFlag.NoSystemBattery)
                {
                    LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Battery life %: " + BatteryLifePercent.ToString());
                }
            }
        }
    }
}
