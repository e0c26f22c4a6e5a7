/*
 * Builds file-system paths from the 32-bit Program Files folder of the running Windows machine.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    public static class HostSystem
    {
        public static string ProgramFilesX86
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            }
        }

        public static string LicenseFolder
        {
            get
            {
                // The license folder sits two levels below that Program Files folder, joined with
                // Path.Combine.
                return Path.Combine(HostSystem.ProgramFilesX86, "Evmeto Automation\\Licenses");
            }
        }
    }
}
