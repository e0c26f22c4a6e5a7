/*
 * Entry point for the discovery host. Each design or finalize request builds a fresh service
 * provider from the context's properties, picks the designer or finalizer class by activity name,
 * and runs it. Resource-type data still comes from the provider's static cache, so a new provider
 * per call does not mean a new fetch.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Azure.Monitor.Discovery.Exceptions;
using System.Collections.Generic;
using Evmeto.Azure.Monitor.Common;

namespace Evmeto.Azure.Monitor.Discovery.Gateway
{
    public class DiscoveryGateway : IDiscoveryGateway
    {
        public void DesignActivity(IDesignContext context)
        {
            var provider = CreateProvider(context.Properties);

            CreateActivityDesigner(context, provider).DesignActivity();
        }

        public void FinalizeActivity(IFinalizeContext context)
        {
            var provider = CreateProvider(context.Properties);

            CreateActivityFinalizer(context, provider).FinalizeActivity();
        }
        
        /// <summary>
        /// ConfigHelper turns the context properties into an AzureServiceConfig; if it yields null,
        /// the provider constructor throws the initialization DiscoveryException.
        /// </summary>
        private static AzureServiceProvider CreateProvider(IDictionary<string, string> contextProperties)
        {
            var serviceConfig = ConfigHelper.CreateAzureServiceConfig(contextProperties);
            return new AzureServiceProvider(serviceConfig);
        }

        public static AzureActivityDesigner CreateActivityDesigner(IDesignContext context, IAzureServiceProvider provider)
        {
            // Names are matched exactly and case-sensitively; any name added here needs a matching
            // case in CreateActivityFinalizer, or finalization throws InvalidActivityEx.
            switch (context.ActivityName)
            {
                case "Get-AzureKaAlert":
                    return new GetAzureAlertDesigner(context, provider);
                case "Get-AzureKaAlertHistory":
                    return new GetAzureAlertHistoryDesigner(context, provider);
                case "Set-AzureKaAlertState":
                    return new SetAzureAlertStateDesigner(context, provider);
                default:
                    throw ExceptionFactory.InvalidActivityEx(context.ActivityName);
            }
        }

        public static AzureActivityFinalizer CreateActivityFinalizer(IFinalizeContext context, IAzureServiceProvider provider)
        {
            // Uses the same three names as CreateActivityDesigner.
            switch (context.ActivityName)
            {
                case "Get-AzureKaAlert":
                    return new GetAzureAlertFinalizer(context, provider);
                case "Get-AzureKaAlertHistory":
                    return new GetAzureAlertHistoryFinalizer(context, provider);
                case "Set-AzureKaAlertState":
                    return new SetAzureAlertStateFinalizer(context, provider);
                default:
                    throw ExceptionFactory.InvalidActivityEx(context.ActivityName);
            }
        }
    }
}
