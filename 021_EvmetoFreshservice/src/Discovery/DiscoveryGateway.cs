using System.Collections.Generic;
using Evmeto.Freshservice.Core.Service;
using Evmeto.Freshservice.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    /// <summary>
    /// Picks the designer or finalizer for an activity by its cmdlet name and hands it a service built
    /// from the connection properties; unknown names raise a DiscoveryException.
    /// </summary>
    public class DiscoveryGateway : IDiscoveryGateway
    {
        /// <summary>
        /// The service is built before the activity name is looked up, so a missing ServerUrl or
        /// ApiKey is reported even when the activity name is unknown.
        /// </summary>
        public void DesignActivity(IDesignContext context)
        {
            CreateActivityDesigner(context, CreateService(context.Properties)).DesignActivity();
        }

        /// <summary>
        /// Same order as DesignActivity: the connection is checked first, then the finalizer is
        /// chosen.
        /// </summary>
        public void FinalizeActivity(IFinalizeContext context)
        {
            CreateActivityFinalizer(context, CreateService(context.Properties)).FinalizeActivity();
        }

        private static FreshserviceDesigner CreateActivityDesigner(IDesignContext context, IFreshservice service)
        {
            // Every cmdlet name needs a case here and in CreateActivityFinalizer. A name added to
            // only one switch designs but fails to finalize, or the other way round.
            switch (context.ActivityName)
            {
                case Names.Command.AddTicketNote:
                    return new AddTicketNoteDesigner(context, service);
                case Names.Command.NewTicket:
                    return new NewTicketDesigner(context, service);
                case Names.Command.GetTicket:
                    return new GetTicketDesigner(context, service);
                case Names.Command.GetTicketNote:
                    return new GetTicketNoteDesigner(context, service);
                case Names.Command.SetTicket:
                    return new SetTicketDesigner(context, service);
                case Names.Command.RemoveTicket:
                    return new RemoveTicketDesigner(context, service);
                case Names.Command.GetRequester:
                    return new GetRequesterDesigner(context, service);
                case Names.Command.GetAgent:
                    return new GetAgentDesigner(context, service);
                case Names.Command.GetDepartment:
                    return new GetDepartmentDesigner(context, service);
                case Names.Command.GetAsset:
                    return new GetAssetDesigner(context, service);
                default:
                    // Unknown names throw rather than fall back, so a misspelt activity name fails
                    // at design time.
                    throw ExceptionFactory.ActivityNotFound(context.ActivityName);
            }
        }

        /// <summary>
        /// This must list the same names as CreateActivityDesigner, each paired with its own
        /// finalizer.
        /// </summary>
        private static FreshserviceFinalizer CreateActivityFinalizer(IFinalizeContext context, IFreshservice service)
        {
            switch (context.ActivityName)
            {
                case Names.Command.AddTicketNote:
                    return new AddTicketNoteFinalizer(context, service);
                case Names.Command.NewTicket:
                    return new NewTicketFinalizer(context, service);
                case Names.Command.GetTicket:
                    return new GetTicketFinalizer(context, service);
                case Names.Command.GetTicketNote:
                    return new GetTicketNoteFinalizer(context, service);
                case Names.Command.SetTicket:
                    return new SetTicketFinalizer(context, service);
                case Names.Command.RemoveTicket:
                    return new RemoveTicketFinalizer(context, service);
                case Names.Command.GetRequester:
                    return new GetRequesterFinalizer(context, service);
                case Names.Command.GetAgent:
                    return new GetAgentFinalizer(context, service);
                case Names.Command.GetDepartment:
                    return new GetDepartmentFinalizer(context, service);
                case Names.Command.GetAsset:
                    return new GetAssetFinalizer(context, service);
                default:
                    throw ExceptionFactory.ActivityNotFound(context.ActivityName);
            }
        }

        /// <summary>
        /// The connection properties the cmdlets read from their Connection hashtable.
        /// </summary>
        public static IFreshservice CreateService(IDictionary<string, string> properties)
        {
            // A missing key gives no value here, so an absent entry and an empty one fail the same
            // way.
            var serverUrl = properties.GetValueOrDefault(Names.Configuration.ServerUrl);
            if (serverUrl.IsNullOrEmpty()) throw ExceptionFactory.InvalidConnectionException(Names.Configuration.ServerUrl);

            // ServerUrl is checked first, so when both entries are missing only ServerUrl is
            // reported.
            var apiKey = properties.GetValueOrDefault(Names.Configuration.ApiKey);
            if (apiKey.IsNullOrEmpty()) throw ExceptionFactory.InvalidConnectionException(Names.Configuration.ApiKey);

            // Only non-empty values reach the service config. Each call builds a new service;
            // nothing is cached between activities.
            return new Core.Service.Freshservice(new FreshserviceConfig { ServerUrl = serverUrl, ApiKey = apiKey });
        }
    }
}
