/*
 * Routes each host call, by activity name, to a matching designer or finalizer and gives it the
 * context and a connection to the Halo service. The connection is built from four mandatory
 * context properties using client-credential authentication. Names without a dedicated pair fall
 * back to the cmdlet type found by reflection, which the context then designs or finalizes with
 * its default parameter set. Both switches list the same names, so a new activity needs a case in
 * each.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using EnsureThat;
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Core.Internal;
using Evmeto.IntegrationModule.Discovery;
using System;
using Evmeto.HaloItsm.Internal;

namespace Evmeto.HaloItsm.Discovery
{/// <summary>
 /// The discovery gateway provides a method to customize the activity based on its configuration. The activity configuration dialog box provides parameters that can be customized and returns a populated set of PowerShell module parameters to save the modified activity.
 /// </summary>
 /// <remarks>
 /// This class is not intended to be called directly - but instead, its methods are invoked by the host application.
 /// </remarks>
    public sealed class DiscoveryGateway : IDiscoveryGateway
    {
        /// <summary>
        /// Defines an activity using the supplied context.
        /// </summary>
        /// <param name="context">An <see cref="IDesignContext"/> to configure the activity with.</param>
        /// <remarks>
        /// This method is invoked by Orchestrator when the activity is added to a runbook.
        /// </remarks>
        public void DesignActivity(IDesignContext context)
        {
            // Lazy, so credentials are only read and checked when a named case reads Value. The
            // default branch never touches it, so cmdlets designed from their default parameter
            // set still work when the connection properties are missing or blank.
            var connection = new Lazy<IHaloConnection>(() => CreateConnection(context.Properties));

            // Names match case-sensitively, exactly as the host supplies them; any other name or
            // casing falls through to the reflection lookup, which is also case-sensitive.
            switch (context.ActivityName)
            {
                case "Get-HaloItsmAgent":
                    new GetAgentDesigner(context, connection.Value).DesignActivity();
                    break;
                case "Get-HaloItsmAsset":
                    new GetAssetDesigner(context, connection.Value).DesignActivity();
                    break;
                case "Get-HaloItsmClient":
                    new GetClientDesigner(context, connection.Value).DesignActivity();
                    break;
                case "Get-HaloItsmItem":
                    new GetItemDesigner(context, connection.Value).DesignActivity();
                    break;
                case "Get-HaloItsmSite":
                    new GetSiteDesigner(context, connection.Value).DesignActivity();
                    break;
                case "Get-HaloItsmTeam":
                    new GetTeamDesigner(context, connection.Value).DesignActivity();
                    break;
                case "Get-HaloItsmUser":
                    new GetUserDesigner(context, connection.Value).DesignActivity();
                    break;
                case "Get-HaloItsmSupplier":
                    new GetSupplierDesigner(context, connection.Value).DesignActivity();
                    break;
                case "Get-HaloItsmTicket":
                    new GetTicketDesigner(context, connection.Value).DesignActivity();
                    break;
                case "New-HaloItsmTicket":
                    new NewTicketDesigner(context, connection.Value).DesignActivity();
                    break;
                case "Set-HaloItsmTicket":
                    new SetTicketDesigner(context, connection.Value).DesignActivity();
                    break;
                default:
                    // Throws DiscoveryException when no exported cmdlet has a matching Verb-Noun
                    // name, so an unknown activity fails here rather than being designed.
                    var activityType = GetActivityType(context.ActivityName);
                    context.DesignUsingDefaultParameterSet(activityType);
                    break;
            }
        }

        /// <summary>
        /// Creates the activity using the supplied finalizer context.
        /// </summary>
        /// <param name="context">A <see cref="IFinalizeContext"/> to configure the completed activity.</param>
        /// <remarks>
        /// This method is invoked by Orchestrator when the runbook is saved.
        /// </remarks>
        public void FinalizeActivity(IFinalizeContext context)
        {
            // Deferred as at design time: only the named cases build and authenticate a
            // connection.
            var connection = new Lazy<IHaloConnection>(() => CreateConnection(context.Properties));

            switch (context.ActivityName)
            {
                case "Get-HaloItsmAgent":
                    new GetAgentFinalizer(context, connection.Value).FinalizeActivity();
                    break;
                case "Get-HaloItsmAsset":
                    new GetAssetFinalizer(context, connection.Value).FinalizeActivity();
                    break;
                case "Get-HaloItsmClient":
                    new GetClientFinalizer(context, connection.Value).FinalizeActivity();
                    break;
                case "Get-HaloItsmItem":
                    new GetItemFinalizer(context, connection.Value).FinalizeActivity();
                    break;
                case "Get-HaloItsmSite":
                    new GetSiteFinalizer(context, connection.Value).FinalizeActivity();
                    break;
                case "Get-HaloItsmTeam":
                    new GetTeamFinalizer(context, connection.Value).FinalizeActivity();
                    break;
                case "Get-HaloItsmUser":
                    new GetUserFinalizer(context, connection.Value).FinalizeActivity();
                    break;
                case "Get-HaloItsmSupplier":
                    new GetSupplierFinalizer(context, connection.Value).FinalizeActivity();
                    break;
                case "Get-HaloItsmTicket":
                    new GetTicketFinalizer(context, connection.Value).FinalizeActivity();
                    break;
                case "New-HaloItsmTicket":
                    new NewTicketFinalizer(context, connection.Value).FinalizeActivity();
                    break;
                case "Set-HaloItsmTicket":
                    new SetTicketFinalizer(context, connection.Value).FinalizeActivity();
                    break;
                default:
                    // The same reflection lookup as in design, so both phases resolve a name to
                    // the same type.
                    var activityType = GetActivityType(context.ActivityName);
                    context.FinalizeActivity(activityType);
                    break;
            }
        }

        private static IHaloConnection CreateConnection(IDictionary<string, string> properties)
        {
            // Rejects a property that is absent, null, empty or whitespace-only by throwing the
            // ExceptionFactory exception with the property's name. The calls below run in order,
            // so only the first missing one of ClientId, ClientSecret, AuthorizationUrl and
            // ResourceUrl is reported.
            string GetMandatoryProperty(string name)
            {
                if (!(properties.TryGetValue(name, out var value) &&
                      !string.IsNullOrWhiteSpace(value)))
                {
                    throw ExceptionFactory.EmptyConnectionFieldException(name);
                }

                return value;
            }

            var clientId = GetMandatoryProperty("ClientId");
            var clientSecret = GetMandatoryProperty("ClientSecret");
            // The id and secret pair goes to the authenticator together with AuthorizationUrl,
            // while ResourceUrl goes to the connection itself.
            var clientCredentials = new ClientCredentials(clientId, clientSecret);

            var authentication = new ClientCredentialAuthenticator(
                GetMandatoryProperty("AuthorizationUrl"),
                clientCredentials);

            return new HaloConnection(GetMandatoryProperty("ResourceUrl"), authentication);
        }

        private static Type GetActivityType(string activityName)
        {
            Ensure.String.IsNotEmptyOrWhiteSpace(activityName, nameof(activityName));
            var pscmdletBaseType = typeof(PSCmdlet);

            // Scans only the public types of this assembly that derive from PSCmdlet, so a
            // non-public cmdlet class or one in another assembly is never found; types without a
            // Cmdlet attribute are skipped.
            foreach (var activityType in Assembly
                .GetExecutingAssembly()
                .GetExportedTypes()
                .Where(pscmdletBaseType.IsAssignableFrom))
            {
                var cmdletAttribute = activityType.GetCustomAttribute<CmdletAttribute>();
                if (cmdletAttribute is not null &&
                    activityName.Equals(cmdletAttribute.VerbName + "-" + cmdletAttribute.NounName))
                {
                    return activityType;
                }
            }

            throw new DiscoveryException($"Could not resolve activity {activityName}.");
        }

        /// <summary>
        /// Directory that holds this assembly's file; when Path.GetDirectoryName yields null, an
        /// InvalidOperationException is thrown instead of returning null.
        /// </summary>
        private static string GetLocation() => Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
            ?? throw new InvalidOperationException("Could not load assembly location.");
    }

}
