/*
 * Entry point for design and finalize requests: each call builds a new Azure service from the
 * context's properties, wraps it in a provider, picks a designer or finalizer by the context's
 * activity name, and runs it. Both paths accept the same three activity names; any other name
 * throws the exception from ExceptionFactory.InvalidActivityEx. No state is kept between calls.
 */
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Service;
using Evmeto.Azure.Monitor.Common;
using Evmeto.Azure.Monitor.Exceptions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Monitor.Discovery
{
    public class DiscoveryGateway : IDiscoveryGateway
    {
        #region interface implementation

        public void DesignActivity(IDesignContext context)
        {
            // A new provider is built for every request, so each request uses the configuration in
            // its own context properties.
            var serviceProvider = CreateProvider(context.Properties);
            var designer = CreateActivityDesigner(context, serviceProvider);

            designer.DesignActivity();
        }

        public void FinalizeActivity(IFinalizeContext context)
        {
            var serviceProvider = CreateProvider(context.Properties);
            var finalizer = CreateActivityFinalizer(context, serviceProvider);

            finalizer.FinalizeActivity();
        }

        #endregion

        #region DI

        private static AzureServiceProvider CreateProvider(IDictionary<string, string> contextProperties)
        {
            var config = ConfigHelper.CreateAzureServiceConfig(contextProperties);
            var service = new AzureService(config);
            return new AzureServiceProvider(service);
        }

        /// <summary>
        /// Names are matched exactly by the switch, case included; a new activity needs a case here
        /// and in CreateActivityFinalizer, or one of its two steps throws.
        /// </summary>
        public static AzureActivityDesigner CreateActivityDesigner(IDesignContext context, IAzureServiceProvider provider)
        {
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

        /// <summary>
        /// Public and static, so a caller can build a finalizer with any provider, not only one
        /// from CreateProvider.
        /// </summary>
        public static AzureActivityFinalizer CreateActivityFinalizer(IFinalizeContext context, IAzureServiceProvider provider)
        {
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

        #endregion
    }
}
