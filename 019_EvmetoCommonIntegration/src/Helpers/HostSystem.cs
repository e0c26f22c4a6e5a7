using System;
using System.IO;

namespace Evmeto.Common.Integration.Helpers
{
    /// <summary>
    /// Helpers method specific to the system running Orchestrator.
    /// </summary>
    public static class HostSystem
    {
        /// <summary>
        /// Gets the x86 Program Files folder path.
        /// </summary>
        public static string ProgramFilesX86
        {
            get
            {
                // The special folder gives the 32-bit Program Files folder, whatever the bitness
                // of the calling process.
                return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            }
        }

        /// <summary>
        /// Gets the x86 Common Program Files folder path.
        /// </summary>
        public static string CommonProgramFilesX86
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86);
            }
        }

        /// <summary>
        /// Gets the integration pack toolkit directory path.
        /// </summary>
        public static string IntegrationPackToolkit
        {
            get
            {
                // Combine joins the fixed relative path onto the x86 Common Program Files folder.
                return Path.Combine(CommonProgramFilesX86, @"Microsoft System Center 2012\Orchestrator\Extensions\Support\Integration Toolkit");
            }
        }

        /// <summary>
        /// Gets the Evmeto licence directory path.
        /// </summary>
        public static string LicenseFolder
        {
            get
            {
                // The licence folder sits under the x86 Program Files folder, so it is the same
                // for 32-bit and 64-bit processes.
                return Path.Combine(ProgramFilesX86, @"Evmeto Automation\Licenses");
            }
        }

        /// <summary>
        /// Gets the full path to a licence file.
        /// </summary>
        /// <param name="fileName">Name of the licence file.</param>
        /// <returns>Full path to licence file.</returns>
        public static string GetLicenseFilePath(string fileName)
        {
            // If fileName is rooted, Path.Combine returns it unchanged and drops the licence
            // folder.
            return Path.Combine(LicenseFolder, fileName);
        }
    }
}
