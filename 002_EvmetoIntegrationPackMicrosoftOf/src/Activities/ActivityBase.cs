/*
 * Abstract root for the activities here. It leaves Design, Redesign and Execute to subclasses and
 * gives them shared helpers for use during Execute. The shown subclasses check the license first,
 * then create an activity logger bound to the response. They throw through ExceptionFactory when a
 * required configuration string is null or empty.
 */
using System;
using System.Windows.Forms;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.Office365.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.Management;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Activities
{
    public abstract class ActivityBase :
        IActivityWithRedesign
    {
        private const string ProductKeyX86 = "78526397-42EF-496E-B5AD-8AD77BB0599D";
        private const string ProductKeyX64 = "1BE96D39-52E2-4C37-9C9B-CE6511B88475";

        private const string ProductKey = "1BE96D39-52E2-4C37-9C9B-CE6511B88475";

        public abstract void Design(IActivityDesigner designer);
        public abstract void Redesign(IActivityDesigner designer, IRedesignRequest request);

        public abstract void Execute(
            IActivityRequest activityRequest,
            IActivityResponse activityResponse);

        /// <summary>
        /// Every logger created here uses the same fixed source name, so log entries from all
        /// activities share it.
        /// </summary>
        protected static IActivityLogger NewActivityLogger(IActivityResponse response)
        {
            return new ActivityLogger("Evmeto.Office365.IP", response);
        }

        /// <summary>
        /// A fixed build date plus seven days, passed with the product key to the license check.
        /// </summary>
        private static readonly DateTime BuildDate = new DateTime(2026, 1, 22).AddDays(7);

        protected static void ValidateLicense()
        {
            new LicenseValidator().Validate(ProductKey, BuildDate);
        }

        protected static void ValidateRequiredConfigurationProperty(
            string propertyName,
            string propertyValue)
        {
            // Null and empty both fail, but a value made only of whitespace passes this check.
            if (string.IsNullOrEmpty(propertyValue))
                throw ExceptionFactory.MissingConfigurationPropertyException(propertyName);
        }
    }
}
