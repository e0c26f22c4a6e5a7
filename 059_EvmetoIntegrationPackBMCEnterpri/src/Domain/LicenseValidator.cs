/*
 * Validates a license key by passing it, together with a fixed build date, to the LicenseValidator
 * in the Management namespace. The private helpers compose a Licenses folder path under the 32-bit
 * Program Files directory.
 */
using System;
using System.IO;
using Evmeto.Management;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain
{
    public static class LicenseValidator
    {
        private static readonly DateTime BuildDate = new DateTime(2018, 12, 13);

        public static void ValidateLicense(string licenseKey, string licenseFileName)
        {
            var validator = new Evmeto.Management.LicenseValidator();

            validator.Validate(licenseKey, BuildDate);
        }

        private static string GetLicenseFilePath(string licenseFileName)
        {
            return Path.Combine(LicensesPath, licenseFileName);
        }


        private static string LicensesPath
        {
            get
            {
                return Path.Combine(ProgramFilesx86, @"Evmeto Automation\Licenses");
            }
        }

        private static string ProgramFilesx86
        {
            get
            {
                // PROGRAMFILES(X86) is set on 64-bit Windows. Where it is absent, the regular
                // Program Files folder is used instead.
                return Environment.GetEnvironmentVariable("PROGRAMFILES(X86)") 
                   ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            }
        }
    }
}
