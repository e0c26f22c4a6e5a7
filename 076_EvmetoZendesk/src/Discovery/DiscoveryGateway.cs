/*
 * Entry point for both design and finalize requests. Each request builds a fresh client from the
 * context's connection properties, then picks the designer or finalizer whose activity name
 * matches and hands the context to it. The connection is validated before the activity name is
 * looked at, so a missing credential is reported even for an unknown activity. Both switches list
 * the same five activity names; a name added to only one of them could be designed but not
 * finalized, or the other way round.
 */
namespace Evmeto.Zendesk.Discovery
{
    using System.Collections.Generic;
    using Evmeto.IntegrationModule.Common.Extensions;
    using Evmeto.IntegrationModule.Discovery;
    using Evmeto.Zendesk.Domain;
    using Evmeto.Zendesk.Library.Domain;

    public class DiscoveryGateway : IDiscoveryGateway
    {
        /// <summary>
        /// Performs module design
        /// </summary>
        public void DesignActivity(IDesignContext context)
        {
            var zendesk = CreateZendeskClient(context.Properties);
            CreateActivityDesigner(context, zendesk).DesignActivity(context);
        }

        /// <summary>
        /// Performs module finalization
        /// </summary>
        public void FinalizeActivity(IFinalizeContext context)
        {
            var zendesk = CreateZendeskClient(context.Properties);
            CreateActivityFinalizer(context, zendesk).FinalizeActivity(context);
        }

        private System.Exception ActivityNotFoundException(string name)
        {
            return new DiscoveryException("The command " + name + " is not a recognized activity.");
        }

        /// <summary>
        /// Names are matched exactly and case-sensitively; an unrecognised name throws a
        /// DiscoveryException that carries that name.
        /// </summary>
        private DiscoveryDesigner CreateActivityDesigner(IDesignContext context, IZendeskClient zendeskClient)
        {
            switch (context.ActivityName)
            {
                case "New-ZendeskTicket":
                    return new NewTicketDesigner(zendeskClient);
                case "Set-ZendeskTicket":
                    return new SetTicketDesigner(zendeskClient);
                case "Remove-ZendeskTicket":
                    return new RemoveTicketDesigner(zendeskClient);
                case "Get-ZendeskRecord":
                    return new GetRecordDesigner(zendeskClient);
                case "Get-ZendeskComment":
                    return new GetCommentDesigner(zendeskClient);
                default:
                    throw ActivityNotFoundException(context.ActivityName);
            }
        }

        /// <summary>
        /// Mirrors the designer switch, name for name.
        /// </summary>
        private DiscoveryFinalizer CreateActivityFinalizer(IFinalizeContext context, IZendeskClient zendeskClient)
        {
            switch (context.ActivityName)
            {
                case "New-ZendeskTicket":
                    return new NewTicketFinalizer(zendeskClient);
                case "Set-ZendeskTicket":
                    return new SetTicketFinalizer(zendeskClient);
                case "Remove-ZendeskTicket":
                    return new RemoveTicketFinalizer(zendeskClient);
                case "Get-ZendeskRecord":
                    return new GetRecordFinalizer(zendeskClient);
                case "Get-ZendeskComment":
                    return new GetCommentFinalizer(zendeskClient);
                default:
                    throw ActivityNotFoundException(context.ActivityName);
            }
        }

        /// <summary>
        /// Reads SubDomain, Username and Token in that order and throws for the first one that is
        /// absent or empty, naming that key. For example, a context with only SubDomain set fails
        /// on Username and never reaches the Token check.
        /// </summary>
        public static IZendeskClient CreateZendeskClient(IDictionary<string, string> contextProperties)
        {
            // The result of TryGetValue is ignored: a missing key leaves subDomain null, and it
            // goes through the same emptiness check as a blank value.
            contextProperties.TryGetValue("SubDomain", out string subDomain);
            if (subDomain.IsNullOrEmpty())
            {
                throw ExceptionFactory.InvalidConnectionException("SubDomain");
            }

            contextProperties.TryGetValue("Username", out string username);
            if (username.IsNullOrEmpty())
            {
                throw ExceptionFactory.InvalidConnectionException("Username");
            }

            contextProperties.TryGetValue("Token", out string token);
            if (token.IsNullOrEmpty())
            {
                throw ExceptionFactory.InvalidConnectionException("Token");
            }

            return new ZendeskClient(new ConnectionProperties { SubDomain = subDomain, Username = username, Token = token });
        }
    }
}
