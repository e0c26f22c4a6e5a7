using System;
using Evmeto.Management;

namespace Evmeto.IntegrationPack.ServiceNow.Rest
{
    /// <summary>
    /// Checks the licence for one product key against a fixed build date.
    /// </summary>
    public static class LicensingInfo
    {
        private static readonly DateTime BuildDate = new DateTime( 2026, 07, 01 );

        // The x86 product key.
        private const string ProductKeyX86 = "A19DF1F4-0B1B-4552-BC09-B200465FAB2F";

        // The x64 product key.
        private const string ProductKeyX64 = "99F38923-68D6-4C16-BDD8-572F9850108C";

        // Set this to the product key to use. 
        private const string ProductKey = ProductKeyX64;

        public static void Validate()
        {
            var validator = new LicenseValidator();
            // Uses only the x64 key; the x86 key is defined but never passed here.
            validator.Validate( ProductKey, BuildDate );
        }
    }
}
