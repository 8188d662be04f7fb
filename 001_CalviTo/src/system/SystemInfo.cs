using Microsoft.Win32;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CalviTo.system
{
    /// <summary>
    /// Identifies this machine from the ids that the operating system keeps for it.
    /// </summary>
    public static class SystemInfo
    {
        private static readonly string[] kLinuxIdFiles = { "/etc/machine-id", "/var/lib/dbus/machine-id" };

        /// <summary>
        /// The machine id given by the system (Windows: MachineGuid; Linux: machine-id) joined
        /// with the machine name, as a SHA-256 hex string: the same on every call and start.
        /// </summary>
        public static string GetCombinedIds()
        {
            string combined = _GetMachineGuid() + "|" + Environment.MachineName + "|" + Environment.OSVersion.Platform;
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(combined));
                return BitConverter.ToString(hash).Replace("-", "");
            }
        }

        private static string _GetMachineGuid()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                    .OpenSubKey("SOFTWARE\\Microsoft\\Cryptography"))
                {
                    return key?.GetValue("MachineGuid")?.ToString() ?? "";
                }
            }
            foreach (string file in kLinuxIdFiles)
            {
                if (File.Exists(file))
                    return File.ReadAllText(file).Trim();
            }
            return "";
        }
    }
}
