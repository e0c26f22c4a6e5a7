/*
 * Maps an activity name, optionally joined with an object type, to a new command object whose Name
 * is that same key. CreateCommand builds the key with CommandName, looks up a factory delegate in
 * the static table and invokes it. A key with no entry ends in the exception returned by
 * ExceptionFactory.InvalidCommand.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command;

namespace Evmeto.IntegrationPack.Salesforce.Command
{
    public static class CommandFactory
    {
        // Define command handlers on the name the IP will call (the activity name plus the object type in
        // the form "{0} - {1}")
        private static readonly Dictionary<string, Func<string, object> > CommandHandlers = new Dictionary<string, Func<string, object>>
        {
            {CommandName("Delete Record", null), cmdName => new DeleteRecordCmd { Name = cmdName }},
            {CommandName("Create Record", null), cmdName => new CreateRecordCmd { Name = cmdName }},
            {CommandName("Update Record", null), cmdName => new UpdateRecordCmd { Name = cmdName }},
            {CommandName("Get Record", null), cmdName => new GetRecordCmd { Name = cmdName }},
            {CommandName("Get Limits", null), cmdName => new GetLimitsCmd { Name = cmdName }},
            { CommandName("Monitor Record", null), cmdName => new MonitorRecordCmd() { Name = cmdName  } },
        };

        public static IActivityCmd CreateCommand(string activityName, string objectType = null)
        {
            string name = CommandName(activityName, objectType);
            Func<string, object> handler;
            if (CommandHandlers.TryGetValue(name, out handler))
            {
                // Each call creates a fresh instance. The cast relies on every registered delegate
                // returning an IActivityCmd.
                return (IActivityCmd) handler(name);
            }
            throw ExceptionFactory.InvalidCommand(name);
        }

        private static string CommandName(string activityName, string objectType = null)
        {
            // Null and empty object types both give the activity name alone. The invariant culture
            // keeps the key the same under any thread culture.
            return objectType.IsNullOrEmpty()
                ? string.Format(CultureInfo.InvariantCulture, "{0}", activityName)
                : string.Format(CultureInfo.InvariantCulture, "{0} - {1}", activityName, objectType);
        }
    }
}
