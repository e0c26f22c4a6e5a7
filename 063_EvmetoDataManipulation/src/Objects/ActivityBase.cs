/*
 * Shared base for the activities. ValidateLicense hands the product key and build date to
 * LicenseValidator. Each concrete activity here calls it first in Execute, so a failure there
 * stops the run before any input is read.
 */
using System;
using System.IO;
using Evmeto.Management;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.DataManipulation.Objects
{
    public abstract class ActivityBase
    {
        #region Constants and Fields
        private const string ProductKeyX86 = @"55DB4E38-741F-4841-B19F-BC0C38F60CA3";
        private const string ProductKeyX64 = @"1C387E31-8780-48E1-B50C-5AAAE96C39C1";
        /// <summary>
        /// The key in effect is the x64 constant; ValidateLicense always passes this one.
        /// </summary>
        private const string ProductKey = ProductKeyX64;

        private const string LicenseFile = @"IntegrationPackforDataManipulation.kal";

        private static readonly DateTime BuildDate = new DateTime(2022, 8, 18);
        #endregion // Constants and Fields

        #region Methods
        protected void ValidateLicense()
        {
            var validator = new LicenseValidator();
            validator.Validate(ProductKey, BuildDate);
        }

        #endregion // Methods

        #region Properties
        /// <summary>
        /// Resolves to a Licenses folder under the root returned by ProgramFilesx86, joined with
        /// the licence file name.
        /// </summary>
        protected string LicenseFilePath
        {
            get
            {
                var executablePath = Path.Combine(ProgramFilesx86, @"Evmeto Automation\Licenses");
                var filePath = Path.Combine(executablePath, LicenseFile);

                return filePath;
            }
        }

        protected static string ProgramFilesx86
        {
            get
            {
                // PROGRAMFILES(X86) exists only on 64-bit Windows; elsewhere the lookup returns
                // null and the ordinary Program Files folder is used.
                var path = Environment.GetEnvironmentVariable("PROGRAMFILES(X86)")
                    ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                return path;
            }
        }
        #endregion // Properties
    }
}
