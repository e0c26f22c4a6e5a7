/*
 * Maps activity names, and for request-style activities a combined activity/entity/request name,
 * to factories that build a fresh command object. Both public entry points build the lookup key
 * with the same CommandName helper that built the table's keys, so the two formats always agree.
 * GetHandler is the single lookup path: it returns a new IActivityCmd whose Name is the matched
 * key, or throws ExceptionFactory.InvalidCommand.
 */
using System;
using System.Collections.Generic;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Command.ExecuteRequests;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    public static class CommandFactory
    {
        /// <summary>
        /// Keys come from CommandName. Plain activities use their bare name, and requests use
        /// "Execute Request - Case [incident] Cancel" style keys. The collection initializer calls
        /// Add, so two entries that produce the same key would make static initialization throw.
        /// </summary>
        private static readonly Dictionary<string, Func<string, object>> CommandHandlers = new Dictionary<string, Func<string, object>>
        {
            { CommandName("Delete Record"), cmdName => new DeleteRecordCmd { Name = cmdName } },
            { CommandName("Create Record"), cmdName => new CreateRecordCmd { Name = cmdName } },
            { CommandName("Update Record"), cmdName => new UpdateRecordCmd { Name = cmdName } },
            { CommandName("Get Record"), cmdName => new GetRecordCmd { Name = cmdName } },
            { CommandName("Monitor Record"), cmdName => new MonitorRecordCmd { Name = cmdName } },
            { CommandName("Get Attachment"), cmdName => new GetAttachmentCmd { Name = cmdName } },
            { CommandName("Create Attachment"), cmdName => new CreateAttachmentCmd { Name = cmdName } },
            { CommandName("Execute Request", "Case [incident]", "Cancel"), cmdName => new CancelCaseCmd { Name = cmdName } },
            { CommandName("Execute Request", "Case [incident]", "Reactivate"), cmdName => new ReactivateCaseCmd { Name = cmdName } },
            { CommandName("Execute Request", "Case [incident]", "Resolve"), cmdName => new ResolveCaseCmd { Name = cmdName } },
            { CommandName("Execute Request", "Case [incident]", "Check State Transition"), cmdName => new CheckStateTransitionCmd { Name = cmdName } },
            { CommandName("Execute Request", "Case [incident]", "Get Total Time (minutes)"), cmdName => new GetCaseTotalTimeCmd { Name = cmdName } },
        };

        public static IActivityCmd CreateCommand(string activityName)
        {
            return GetHandler(CommandName(activityName));
        }

        public static IActivityCmd CreateRequestCommand(string activityName, string entity, string request)
        {
            return GetHandler(CommandName(activityName, entity, request));
        }

        private static IActivityCmd GetHandler(string cmdName)
        {
            Func<string, object> handler;
            if (CommandHandlers.TryGetValue(cmdName, out handler))
            {
                // Each call runs the factory again, so callers never share a command instance.
                return (IActivityCmd)handler(cmdName);
            }
            throw ExceptionFactory.InvalidCommand(cmdName);
        }

        private static string CommandName(string activityName, string entity = null, string request = null)
        {
            // With an entity, "Execute Request", "Case [incident]" and "Resolve" give "Execute
            // Request - Case [incident] Resolve". A null or empty entity gives the activity name
            // alone, and the request is ignored.
            return entity.IsNullOrEmpty() ? activityName : activityName + " - " + entity + " " + request;
        }
    }
}
