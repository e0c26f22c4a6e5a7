/*
 * Entry point that routes discovery requests to per-activity designers and finalizers. For both
 * design and finalize, it first builds a ServiceNow explorer from the context's connection
 * properties. It then picks a handler by the activity's cmdlet name and hands the context to it.
 * The explorer sits on a ServiceNowConfig that is validated before a RestClient and client factory
 * are created from it. An unknown activity name raises a DiscoveryException naming that activity.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationLibrary.ServiceNow.Service;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceNow.Domain;
using Evmeto.ServiceNow.Extensions;

namespace Evmeto.ServiceNow.Discovery
{
    /// <summary>
    /// This class is the entry point for designing and finalizing activities.
    /// </summary>
    public class ServiceNowDiscoveryGateway : IDiscoveryGateway
    {
        /// <inheritdoc />
        public void DesignActivity(IDesignContext context)
        {
            // CreateDesigner builds a fresh explorer and RestClient for every design call; nothing
            // is kept between calls.
            var designer = CreateDesigner(context);
            designer.DesignActivity(context);
        }

        /// <inheritdoc />
        public void FinalizeActivity(IFinalizeContext context)
        {
            var finalizer = CreateFinalizer(context);
            finalizer.FinalizeActivity(context);
        }

        private static IServiceNowActivityDesigner CreateDesigner(IDesignContext context)
        {
            // The explorer is built before the name is matched, so bad connection properties fail
            // even when the activity name is unknown.
            var serviceNow = CreateServiceNowExplorer(context.Properties);

            // The string switch matches names exactly and case-sensitively, so
            // "get-servicenowrecord" would reach the default and throw.
            switch (context.ActivityName)
            {
                case "Add-ServiceNowAttachmentContent":
                    return new AddAttachmentContentActivityDesigner(serviceNow);
                case "Get-ServiceNowAttachmentContent":
                    return new GetAttachmentContentActivityDesigner(serviceNow);
                case "Get-ServiceNowAttachmentInfo":
                    return new GetAttachmentInfoActivityDesigner(serviceNow);
                case "Get-ServiceNowRecord":
                    return new GetRecordActivityDesigner(serviceNow);
                case "Get-ServiceNowRecordCount":
                    return new GetRecordCountDesigner(serviceNow);
                case "New-ServiceNowRecord":
                    return new NewRecordActivityDesigner(serviceNow);
                case "Import-ServiceNowRecord":
                    return new ImportRecordActivityDesigner(serviceNow);
                case "Remove-ServiceNowRecord":
                    return new RemoveRecordActivityDesigner(serviceNow);
                case "Set-ServiceNowRecord":
                    return new SetRecordActivityDesigner(serviceNow);
                default:
                    throw CommandActivityNotFoundException(context.ActivityName);
            }
        }
        /// <summary>
        /// Mirrors CreateDesigner case for case. A new activity must be added to both switches, or
        /// one of the two phases will throw for it.
        /// </summary>
        private static IServiceNowActivityFinalizer CreateFinalizer(IFinalizeContext context)
        {
            var serviceNow = CreateServiceNowExplorer(context.Properties);
            switch (context.ActivityName)
            {
                case "Add-ServiceNowAttachmentContent":
                    return new AddAttachmentContentActivityFinalizer(serviceNow);
                case "Get-ServiceNowAttachmentContent":
                    return new GetAttachmentContentActivityFinalizer(serviceNow);
                case "Get-ServiceNowAttachmentInfo":
                    return new GetAttachmentInfoActivityFinalizer(serviceNow);
                case "Get-ServiceNowRecord":
                    return new GetRecordActivityFinalizer(serviceNow);
                case "Get-ServiceNowRecordCount":
                    return new GetRecordCountFinalizer(serviceNow);
                case "New-ServiceNowRecord":
                    return new NewRecordActivityFinalizer(serviceNow);
                case "Import-ServiceNowRecord":
                    return new ImportRecordActivityFinalizer(serviceNow);
                case "Remove-ServiceNowRecord":
                    return new RemoveRecordActivityFinalizer(serviceNow);
                case "Set-ServiceNowRecord":
                    return new SetRecordActivityFinalizer(serviceNow);
                default:
                    throw CommandActivityNotFoundException(context.ActivityName);
            }
        }

        /// <summary>
        /// Returns the exception so each default branch throws it itself, which keeps those
        /// branches visibly non-returning to the compiler.
        /// </summary>
        private static Exception CommandActivityNotFoundException(string name) => new DiscoveryException($"The activity '{name}' is not a valid activity.");

        /// <summary>
        /// Creates a <c>ServiceNowExplorer</c> using supplied connection properties.
        /// </summary>
        public static IServiceNowExplorer CreateServiceNowExplorer(IDictionary<string, string> data)
        {
            // Validate runs before any RestClient exists, so invalid settings are rejected before
            // a client is built.
            var config = CreateServiceNowConfig(data);
            config.Validate();
            var restClient = new RestClient(config);
            var clientFactory = new ServiceNowClientFactory(restClient);
            return new ServiceNowExplorer(config, clientFactory);
        }

        /// <summary>
        /// Reads connection settings by exact key. Only ServiceNowUrl is required here; every other
        /// key may be absent, which leaves its setting null.
        /// </summary>
        private static ServiceNowConfig CreateServiceNowConfig(IDictionary<string, string> values)
        {
            values.TryGetValue("ServiceNowUrl", out var url);
            // Only a null value fails here; an empty URL string passes this check and is left to
            // config.Validate.
            if (url == null)
            {
                throw ExceptionFactory.EmptyConnectionFieldException("ServiceNowUrl");
            }
            values.TryGetValue("UserName", out var userName);
            values.TryGetValue("Password", out var password);
            values.TryGetValue("DateFormat", out var dateFormat);
            values.TryGetValue("TimeFormat", out var timeFormat);
            values.TryGetValue("AuthorizationUrl", out var authorizationUrl);
            values.TryGetValue("ClientId", out var clientId);
            values.TryGetValue("ClientSecret", out var clientSecret);
            values.TryGetValue("RefreshToken", out var refreshToken);
            // All credential values are copied as read, nulls included; this method does not check
            // which combination is present.
            var config = new ServiceNowConfig
            {
                ServiceNowUrl = url,
                UserName = userName,
                Password = password,
                AuthorizationUrl = authorizationUrl,
                ClientId = clientId,
                ClientSecret = clientSecret,
                RefreshToken = refreshToken
            };
            // Date and time formats are assigned only when non-empty, so otherwise the config
            // keeps the values ServiceNowConfig starts with.
            if (!dateFormat.IsNullOrEmpty()) { config.UserDateFormat = dateFormat; }
            if (!timeFormat.IsNullOrEmpty()) { config.UserTimeFormat = timeFormat; }
            return config;
        }
    }
}
