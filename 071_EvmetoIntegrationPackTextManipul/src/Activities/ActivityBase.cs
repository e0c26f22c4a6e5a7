/*
 * Shared base for the activities: ValidateLicense passes the x64 product key and the build date to
 * an external license validator, and each activity shown calls it at the start of Execute.
 */
using System;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    public class ActivityBase
    {
        const string ProductKeyX86 = "PRODUCT-KEY-X86-PLACEHOLDER";
        const string ProductKeyX64 = "PRODUCT-KEY-X64-PLACEHOLDER";
        const string ProductKey = ProductKeyX64;
        
        protected static void ValidateLicense()
        {
            var validator = new Evmeto.Management.LicenseValidator();
            validator.Validate(ProductKey, BuildDate);
        }

        static readonly DateTime BuildDate = new DateTime(2022, 08, 22);
    }
}
