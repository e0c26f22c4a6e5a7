/*
 * Shared base for the Orchestrator Azure AD activities. Design and Redesign wrap the designer in a
 * DesignContext, pass it to the subclass hook, and show any exception in an error dialog instead
 * of letting it escape. Execute runs a fixed sequence: license check, logger, configuration
 * validation, AdService construction (which requests an access token), ExecuteContext, then the
 * subclass Execute between start and end log entries. Configuration is checked before the service
 * is built, so a missing value gives a named configuration error rather than a token failure.
 */
using System;
using System.Windows.Forms;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.AdService;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Exception;
using Evmeto.Management;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities
{
    public abstract class ActivityBase : IActivityWithRedesign
    {
        /// <summary>
        /// Checks the product license through the management library, passing the key constant and
        /// build date below; Execute calls it before anything else.
        /// </summary>
        internal class LicenseValidator
        {
            private const string ProductKeyX86 = "<product-key-x86>";
            private const string ProductKeyX64 = "<product-key-x64>";
            private const string ProductKey = ProductKeyX64;

            /// <summary>
            /// A fixed date moved forward by seven days, sent to the validator together with the
            /// key.
            /// </summary>
            private static readonly DateTime BuildDate = new DateTime(2023, 12, 6).AddDays(7);

            public static void Validate()
            {
                var activationKey = ProductKey;
                new Evmeto.Management.LicenseValidator().Validate(activationKey, BuildDate);
            }
        }

        protected abstract void Design(IDesignContext ctx);

        protected abstract void Execute(IExecuteContext ctx);

        /// <summary>
        /// Filled from the Azure AD configuration entry; Execute reads it to validate settings and
        /// to build the service.
        /// </summary>
        [ActivityConfiguration, ActivityOutput]
        public AzureAdConfiguration Configuration { get; set; }

        public void Design(IActivityDesigner designer)
        {
            try
            {
                var ctx = new DesignContext(designer);
                Design(ctx);
            }
            catch (Exception ex)
            {
                // The exception stops here once the dialog is shown, so the designer host keeps
                // running.
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            try
            {
                // Same path as Design, except that the context also carries the redesign request.
                var ctx = new DesignContext(designer, request);
                Design(ctx);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            // Execute catches no exceptions, so a license, configuration or token failure ends the
            // run before the subclass hook is reached.
            LicenseValidator.Validate();

            var logger = NewActivityLogger(response);
            var service = CreateAdService(Configuration, logger);
            var ctx = CreateExecuteContext(request, response, service, logger);

            logger.LogInfo("Execute activity start");
            Execute(ctx);
            logger.LogInfo("Execute activity end");
        }

        private static IAdService CreateAdService(AzureAdConfiguration configuration, IActivityLogger logger)
        {
            ValidateConfiguration(configuration);

            try
            {
                // The constructor fetches a token straight away. Any failure is rethrown as
                // InvalidActivityException carrying only the original message; the inner exception
                // is not kept.
                return new AdService.AdService(configuration.ServiceConfiguration, logger);
            }
            catch (Exception ex)
            {
                throw new InvalidActivityException(ex.Message);
            }
        }

        protected ExecuteContext CreateExecuteContext(IActivityRequest activityRequest,
            IActivityResponse activityResponse, IAdService adService, IActivityLogger logger)
        {
            return new ExecuteContext(adService, activityRequest, activityResponse, logger);
        }

        protected static IActivityLogger NewActivityLogger(IActivityResponse response)
        {
            return new ActivityLogger("Evmeto.Azure.AD.IP", response);
        }

        /// <summary>
        /// Tenant ID and client ID are required in every case. A non-empty secret ends the check
        /// there; otherwise both username and password are needed. Example: with the secret empty,
        /// a username set and the password empty, the missing-password error is thrown.
        /// </summary>
        private static void ValidateConfiguration(AzureAdConfiguration configuration)
        {
            if (string.IsNullOrEmpty(configuration.TenantId))
            {
                throw ExceptionFactory.MissingRequiredConfigValue("Azure AD Tenant ID");
            }

            if (string.IsNullOrEmpty(configuration.ClientId))
            {
                throw ExceptionFactory.MissingRequiredConfigValue("Azure AD Client ID");
            }

            if (!string.IsNullOrEmpty(configuration.ClientSecret))
            {
                return; // Get Access Token will use client credentials flow
            }

            if (string.IsNullOrEmpty(configuration.Username))
            {
                throw ExceptionFactory.MissingRequiredConfigValueClientSecretOrUsername();
            }

            if (string.IsNullOrEmpty(configuration.Password))
            {
                throw ExceptionFactory.MissingRequiredConfigValue("Azure AD Password");
            }
        }
    }
}
