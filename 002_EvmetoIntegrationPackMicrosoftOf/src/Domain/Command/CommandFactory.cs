/*
 * Maps a category and activity name to a newly built command object. Each registry entry pairs a
 * key of the form "Category: Name" with a constructor delegate. CreateCommand rebuilds that key
 * from its two arguments, looks it up and passes the key to the delegate, so the command's Name
 * equals its registry key and appears in that command's error messages. Every call creates a fresh
 * instance, so no command state carries over between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange;
using Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.SharePoint;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command
{
    public static class CommandFactory
    {
        /// <summary>
        /// Keys are built with the same MakeUniqueCommandName used at lookup, so both sides share
        /// one format. Lookup uses the dictionary's default string comparer, so case and spelling
        /// must match the registered text exactly. A duplicate key here would make the static
        /// initializer throw when the class is first used, failing every CreateCommand call.
        /// </summary>
        private static readonly Dictionary<string, Func<string, object>> Commands = new Dictionary<string, Func<string, object>>()
        {
            // Exchange
            { MakeUniqueCommandName("Exchange", "Enable Mailbox Litigation Hold"), name => new EnableMailboxLitigationHoldCmd{Name = name}},
            { MakeUniqueCommandName("Exchange", "Disable Mailbox Litigation Hold"), name => new DisableMailboxLitigationHoldCmd{Name = name}},
            { MakeUniqueCommandName("Exchange", "Update Mailbox Litigation Hold"), name => new UpdateMailboxLitigationHoldCmd{Name = name}},
            { MakeUniqueCommandName("Exchange", "Get Mailbox Litigation Hold"), name => new GetMailboxLitigationHoldCmd{Name = name}},
            { MakeUniqueCommandName("Exchange", "Add Distribution Group"), name => new AddDistributionGroupCmd{Name = name}},
            { MakeUniqueCommandName("Exchange", "Update Distribution Group"), name => new UpdateDistributionGroupCmd{Name = name}},
            { MakeUniqueCommandName("Exchange", "Remove Distribution Group"), name => new RemoveDistributionGroupCmd{Name = name}},
            { MakeUniqueCommandName("Exchange", "Get Distribution Group"), name => new GetDistributionGroupCmd{Name = name}},
            { MakeUniqueCommandName("Exchange", "Add Distribution Group Member"), name => new AddDistributionGroupMemberCmd{Name = name}},
            { MakeUniqueCommandName("Exchange", "Remove Distribution Group Member"), name => new RemoveDistributionGroupMemberCmd{Name = name}},
            { MakeUniqueCommandName("Exchange", "Update Distribution Group Members"), name => new UpdateDistributionGroupMembersCmd{Name = name}},
            { MakeUniqueCommandName("Exchange", "Get Distribution Group Members"), name => new GetDistributionGroupMembersCmd{Name = name}},
            { MakeUniqueCommandName("Exchange", "Add Transport Rule"), name => new AddTransportRuleCmd{Name = name}},
            { MakeUniqueCommandName("Exchange", "Remove Trasnport Rule"), name => new RemoveTransportRuleCmd{Name = name}},
            { MakeUniqueCommandName("Exchange", "Update Trasnport Rule"), name => new UpdateTransportRuleCmd{Name = name}},
            { MakeUniqueCommandName("Exchange", "Set Trasnport Rule Action"), name => new SetTransportRuleActionCmd{Name = name}},
            { MakeUniqueCommandName("Exchange", "Remove Transport Rule Action"), name => new RemoveTransportRuleActionCmd{Name = name}},
            { MakeUniqueCommandName("Exchange", "Get Trasnport Rule"), name => new GetTransportRuleCmd{Name = name}},
            { MakeUniqueCommandName("SharePoint", "Add Site"), name => new AddSiteCmd{Name = name}},
            { MakeUniqueCommandName("SharePoint", "Add Site User"), name => new AddSiteUserCmd{Name = name}},
            { MakeUniqueCommandName("SharePoint", "Assign Site Permissions"), name => new AssignSitePermissionsCmd{Name = name}},
            { MakeUniqueCommandName("SharePoint", "Remove Site"), name => new RemoveSiteCmd{Name = name}},
            { MakeUniqueCommandName("SharePoint", "Remove Site Permissions"), name => new RemoveSitePermissionsCmd{Name = name}},
            { MakeUniqueCommandName("SharePoint", "Remove Site User"), name => new RemoveSiteUserCmd{Name = name}},
            { MakeUniqueCommandName("SharePoint", "Get Site"), name => new GetSiteCmd{Name = name}},
            { MakeUniqueCommandName("SharePoint", "Get Site User"), name => new GetSiteUserCmd{Name = name}},
            { MakeUniqueCommandName("SharePoint", "Update Site"), name => new UpdateSiteCmd{Name = name}},
            { MakeUniqueCommandName("SharePoint", "Update Site User"), name => new UpdateSiteUserCmd{Name = name}},
            { MakeUniqueCommandName("SharePoint", "Decode Claim"), name => new DecodeClaimCmd{Name = name}},
            { MakeUniqueCommandName("SharePoint", "Encode Claim"), name => new EncodeClaimCmd{Name = name}},
        };

        /// <summary>
        /// Example: ("SharePoint", "Get Site") becomes "SharePoint: Get Site", which resolves to a
        /// new GetSiteCmd whose Name is that same string.
        /// </summary>
        public static IActivityCommand CreateCommand(string commandCategory, string commandName)
        {
            var uniqueCommand = MakeUniqueCommandName(commandCategory, commandName);
            // Create the registered command, otherwise throw exception.
            if (Commands.TryGetValue(uniqueCommand, out var cmd))
            {
                // The cast relies on every registered delegate returning an IActivityCommand; any
                // other type would surface here as an InvalidCastException.
                return (IActivityCommand)cmd(uniqueCommand);
            }
            // Unknown pairs, including differently cased arguments, fail with an ArgumentException
            // that names the combined key.
            throw ExceptionFactory.CommandNotSupportedException(uniqueCommand);
        }

        private static string MakeUniqueCommandName(string commandCategory, string commandName)
        {
            // The invariant culture keeps the key text identical on every machine; a null part
            // formats as empty text, giving a key such as ": Get Site".
            return string.Format(CultureInfo.InvariantCulture, "{0}: {1}", commandCategory, commandName);
        }

    }
}
