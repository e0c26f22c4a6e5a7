/*
 * Gives each activity ValidateLicense, which checks the product key against the build date through
 * LicenseValidator.
 */
using System;
using Evmeto.Management;

namespace Evmeto.NetworkMessaging.Activities
{
    public abstract class RequestBase
    {
        private static readonly DateTime BuildDate = new DateTime(2022, 11, 24);

        private const string ProductKeyX86 = @"YOUR-PRODUCT-KEY-X86";
        private const string ProductKeyX64 = @"YOUR-PRODUCT-KEY-X64";

        private const string ProductKey = @"YOUR-PRODUCT-KEY-X64"; // Cover X86 and X64 64-bit DLLs

        /// <summary>
        /// Each Execute shown calls this first, before any work.
        /// </summary>
        protected void ValidateLicense()
        {
            var validator = new LicenseValidator();
            validator.Validate(ProductKey, BuildDate);
        }
    }
}
