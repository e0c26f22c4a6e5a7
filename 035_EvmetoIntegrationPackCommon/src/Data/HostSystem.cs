/*
 * Builds folder paths from the 32-bit Program Files folders that Environment.GetFolderPath
 * reports, so every result depends on the machine running the code.
 */
using System;
using System.IO;

namespace Evmeto.IntegrationPack.Common.Data
{
    public static class HostSystem
    {
        public static string ProgramFilesX86
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86); }
        }

        public static string CommonProgramFilesX86
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86); }
        }

        public static string IntegrationPackToolkit
        {
            get { return Path.Combine(CommonProgramFilesX86, @"Microsoft System Center 2012\Orchestrator\Extensions\Support\Integration Toolkit"); }
        }

        public static string LicenseFolder
        {
            get { return Path.Combine(ProgramFilesX86, @"Evmeto Automation\Licenses"); }
        }


        /// <summary>
        /// Joins fileName onto LicenseFolder; if fileName is rooted, Path.Combine returns fileName
        /// alone.
        /// </summary>
        public static string GetLicenseFilePath(string fileName)
        {
            return Path.Combine(LicenseFolder, fileName);
        }
    }
}
