/*
 * Serves as the entry point for both phases of activity discovery. Each call builds a new
 * AzureServiceProvider from the context properties, picks a designer or finalizer by the activity
 * name, and runs it. Nothing is kept between calls. Because the provider is built first, missing
 * credentials raise the empty-configuration error before an unknown activity name is reported. The
 * two switches list the same eight activity names; an activity must appear in both to be designed
 * and finalized.
 */
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Common;
using Evmeto.Azure.Infrastructure.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Service;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public class DiscoveryGateway : IDiscoveryGateway
    {
        public void DesignActivity(IDesignContext context)
        {
            // Credentials are required even for designers, such as the Move designer, that never
            // call the provider.
            var provider = CreateProvider(context.Properties);
            CreateActivityDesigner(context, provider).DesignActivity();
        }

        public void FinalizeActivity(IFinalizeContext context)
        {
            var provider = CreateProvider(context.Properties);
            CreateActivityFinalizer(context, provider).FinalizeActivity();
        }

        /// <summary>
        /// A fresh config, service and provider are created on every design or finalize call.
        /// </summary>
        private static AzureServiceProvider CreateProvider(IDictionary<string, string> contextProperties)
        {
            return new AzureServiceProvider(new AzureService(ConfigHelper.CreateServiceConfig(contextProperties)));
        }

        /// <summary>
        /// A string switch matches exactly and with case, so "get-azurekaresource" falls to the
        /// default case and throws InvalidActivityEx.
        /// </summary>
        public static AzureActivityDesigner CreateActivityDesigner(IDesignContext context, AzureServiceProvider provider)
        {
            switch (context.ActivityName)
            {
                case "New-AzureKaResourceDeployment":
                    return new NewAzureResourceDeploymentDesigner(context, provider);
                case "Get-AzureKaResourceGroup":
                    return new GetAzureResourceGroupDesigner(context, provider);
                case "Get-AzureKaResource":
                    return new GetAzureResourceDesigner(context, provider);
                case "Remove-AzureKaResource":
                    return new RemoveAzureResourceDesigner(context, provider);
                case "Remove-AzureKaResourceTag":
                    return new RemoveAzureResourceTagDesigner(context, provider);
                case "Remove-AzureKaVm":
                    return new RemoveAzureVmDesigner(context, provider);
                case "Move-AzureKaResource":
                    return new MoveAzureResourceDesigner(context, provider);
                case "Set-AzureKaResourceTag":
                    return new SetAzureResourceTagDesigner(context, provider);
                default:
                    throw ExceptionFactory.InvalidActivityEx(context.ActivityName);
            }
        }

        /// <summary>
        /// This switch must list the same names as CreateActivityDesigner; a name added only there
        /// designs, but finalizing it throws InvalidActivityEx.
        /// </summary>
        public static AzureActivityFinalizer CreateActivityFinalizer(IFinalizeContext context, AzureServiceProvider provider)
        {
            switch (context.ActivityName)
            {
                case "New-AzureKaResourceDeployment":
                    return new NewAzureResourceDeploymentFinalizer(context, provider);
                case "Get-AzureKaResourceGroup":
                    return new GetAzureResourceGroupFinalizer(context, provider);
                    case "Get-AzureKaResource":
                        return new GetAzureResourceFinalizer(context, provider);
                    case "Remove-AzureKaResource":
                        return new RemoveAzureResourceFinalizer(context, provider);
                    case "Remove-AzureKaResourceTag":
                        return new RemoveAzureResourceTagFinalizer(context, provider);
                    case "Remove-AzureKaVm":
                        return new RemoveAzureVmFinalizer(context, provider);
                    case "Move-AzureKaResource":
                        return new MoveAzureResourceFinalizer(context, provider);
                    case "Set-AzureKaResourceTag":
                        return new SetAzureResourceTagFinalizer(context, provider);
                default:
                    throw ExceptionFactory.InvalidActivityEx(context.ActivityName);
            }
        }
    }
}
