/*
 * Base for the pack's Orchestrator activities. Subclasses supply Design, Execute and Redesign, and
 * they share helpers that create a response-bound logger, run the license check and reject empty
 * configuration values.
 */
using System;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.Management;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Exception = Evmeto.Common.Integration.Exception.RunbookException;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities
{
    public abstract class ActivityBaseCommon : IActivityWithRedesign
    {
        // Offset this a little, just to make sure there's a few days leeway to account
        // for client/server time zone differences and server lag
        private static readonly DateTime BuildDate = new DateTime(2025, 11, 11).AddDays(7);

        private const string ProductKeyX86 = "1CF82A56-D09F-49E6-ACC2-763DB6FB3261";
        private const string ProductKeyX64 = "6C94F11F-76A7-490F-810B-F51D8D42FB7E";

        /// <summary>
        /// The key passed to LicenseValidator is fixed here at compile time to the X64 constant.
        /// </summary>
        private const string ProductKey = ProductKeyX64;

        public abstract void Design(IActivityDesigner designer);
        public abstract void Execute(IActivityRequest request, IActivityResponse response);
        public abstract void Redesign(IActivityDesigner designer, IRedesignRequest request);

        protected static ILogger CreateActivityLogger(IActivityResponse response)
        {
            // The logger is bound to the given response, so each Execute call creates its own.
            return new ActivityLogger("Evmeto.Vmware.Vsphere.IP", response);
        }

        protected static void ValidateLicense()
        {
            new LicenseValidator().Validate(ProductKey, BuildDate);
        }

        protected static void ValidateRequiredConfigProperty(string propertyName, string propertyValue)
        {
            // Null and empty both count as missing, while a whitespace-only value passes.
            if (string.IsNullOrEmpty(propertyValue))
            {
                throw ExceptionFactory.MissingConfigurationPropertyException(propertyName);
            }
        }
    }
}
