using System;
using System.IO;

namespace Evmeto.IntegrationPack.BMC.Remedy.Data
{
    /// <summary>
    /// Common file system locations.
    /// </summary>
    public static class HostSystem
    {
        /// <summary>
        /// Gets the absolute path to the 32-bit Program Files directory
        /// </summary>
        public static string ProgramFilesX86
        {
            // Uses the 32-bit Program Files folder, so the license folder resolves to the same
            // place on 32- and 64-bit hosts.
            get { return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86); }
        }

        /// <summary>
        /// Gets the absolute path to the Evmeto license files folder
        /// </summary>
        public static string LicenseFolder
        {
            // License files are looked up in a fixed subfolder of the 32-bit Program Files
            // directory.
            get { return Path.Combine(ProgramFilesX86, @"Evmeto Automation\Licenses"); }
        }
    }
}
