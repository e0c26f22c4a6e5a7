/*
 * Builds fixed install paths under the 32-bit Program Files folder. These are the license folder
 * and, under the integration toolkit support folder, the event type list, the model type folder,
 * and the jar that CreateEventActivity runs.
 */
using System;
using System.IO;

namespace Evmeto.IntegrationPack.CA.Spectrum.Data
{
    public static class HostSystem
    {
        public static string ProgramFilesX86
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86); }
        }
        public static string LicenseFolder
        {
            get
            {
                return Path.Combine(ProgramFilesX86, @"Evmeto Automation\Licenses");
            }
        }
        /// <summary>
        /// Each path is recomputed on every read, so all of them follow the current ProgramFilesX86
        /// folder.
        /// </summary>
        public static string GetEventTypesFilePath
        {
            get
            {
                return Path.Combine(ProgramFilesX86, @"Common Files\Microsoft System Center 2012\Orchestrator\Extensions\Support\Integration Toolkit\a741c3a6-ab83-4065-a410-676a36038ea3\EventTypes.xml");
            }
        }
        public static string GetModelTypesFolderPath
        {
            get
            {
                return Path.Combine(ProgramFilesX86, @"Common Files\Microsoft System Center 2012\Orchestrator\Extensions\Support\Integration Toolkit\a741c3a6-ab83-4065-a410-676a36038ea3\ModelTypes");
            }
        }
        /// <summary>
        /// The jar that CreateEventActivity passes to java.exe with -jar.
        /// </summary>
        public static string GetJarFilePath
        {
            get
            {
                return Path.Combine(ProgramFilesX86, @"Common Files\Microsoft System Center 2012\Orchestrator\Extensions\Support\Integration Toolkit\a741c3a6-ab83-4065-a410-676a36038ea3\com.evmeto.integrationpack.ca.spectrum.jar");

            }
        }
    }
}
