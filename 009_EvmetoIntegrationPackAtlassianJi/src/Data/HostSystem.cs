using System;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Data
{
    /// <summary>
    /// Paths on the local host for the pack's installed files.
    /// </summary>
    public static class HostSystem
    {
        public static string ProgramFilesX86
        {
            get
            {
                // Uses the 32-bit Program Files folder whatever the bitness of the process.
                return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            }
        }

        public static string LicenseFolder
        {
            get
            {
                // For example, this gives the Licenses subfolder under Evmeto Automation in the
                // x86 Program Files folder.
                return System.IO.Path.Combine(ProgramFilesX86, @"Evmeto Automation\Licenses");
            }
        }
    }
}
