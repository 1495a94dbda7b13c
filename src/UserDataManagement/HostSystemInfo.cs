using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace UserDataManagement
{
    /// <summary>
    /// Reads the identity and hardware details of the machine the program runs on, for the licence
    /// record and the licence request. Every value comes from the runtime or the machine's own
    /// files, so it is the same on every run of one machine.
    /// </summary>
    internal static class HostSystemInfo
    {
        private const string CpuInfoPath = "/proc/cpuinfo";

        /// <summary>
        /// The board's product UUID where the firmware exposes it, else the MAC address of the
        /// active network card.
        /// </summary>
        internal static string GetMainboardUuid()
        {
            string uuid = ReadFirstLine("/sys/class/dmi/id/product_uuid");
            return string.IsNullOrEmpty(uuid) ? GetMacAdressActive() : uuid;
        }

        /// <summary>
        /// The installation's machine id, which the system keeps until it is reinstalled.
        /// </summary>
        internal static string GetWindowsUuid()
        {
            return ReadFirstLine("/etc/machine-id");
        }

        /// <summary>
        /// Serial numbers of the block devices; one empty entry when no device reports one.
        /// </summary>
        internal static string[] GetHarddriveSerialNumbers()
        {
            List<string> serials = new List<string>();
            if (Directory.Exists("/sys/block"))
            {
                foreach (string device in Directory.GetDirectories("/sys/block").OrderBy(x => x))
                {
                    string serial = ReadFirstLine(Path.Combine(device, "serial"));
                    if (!string.IsNullOrEmpty(serial))
                        serials.Add(serial);
                }
            }
            if (serials.Count == 0)
                serials.Add("");
            return serials.ToArray();
        }

        internal static string GetCpuId()
        {
            return GetCpuInfo("vendor_id") + "-" + GetCpuInfo("cpu family") + "-" + GetCpuInfo("model") + "-" + GetCpuInfo("stepping");
        }

        internal static string GetCpuClockSpeed()
        {
            return GetCpuInfo("cpu MHz");
        }

        internal static int GetCpuNumberOfCores()
        {
            return Environment.ProcessorCount;
        }

        internal static string GetCpuManufacturer()
        {
            return GetCpuInfo("vendor_id");
        }

        internal static string GetCpuName()
        {
            return GetCpuInfo("model name");
        }

        internal static string GetCpuVersion()
        {
            return "Family " + GetCpuInfo("cpu family") + " Model " + GetCpuInfo("model") + " Stepping " + GetCpuInfo("stepping");
        }

        internal static string GetOsVersionInfo()
        {
            return Environment.OSVersion.ToString();
        }

        internal static string GetScreenResolutionString()
        {
            System.Drawing.Rectangle bounds = Screen.PrimaryScreen.Bounds;
            return bounds.Width + "x" + bounds.Height;
        }

        /// <summary>
        /// MAC address of the first network card that is up and not the loopback, as plain hex.
        /// </summary>
        internal static string GetMacAdressActive()
        {
            NetworkInterface active = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(
                x => x.OperationalStatus == OperationalStatus.Up && x.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            return active == null ? "" : active.GetPhysicalAddress().ToString();
        }

        /// <summary>
        /// The value of the first line of /proc/cpuinfo that starts with the field name, or "".
        /// </summary>
        private static string GetCpuInfo(string field)
        {
            if (!File.Exists(CpuInfoPath))
                return "";
            string line = File.ReadLines(CpuInfoPath).FirstOrDefault(x => x.StartsWith(field + "\t") || x.StartsWith(field + " "));
            return line == null ? "" : line.Substring(line.IndexOf(':') + 1).Trim();
        }

        private static string ReadFirstLine(string path)
        {
            try
            {
                return File.Exists(path) ? File.ReadLines(path).FirstOrDefault()?.Trim() : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
