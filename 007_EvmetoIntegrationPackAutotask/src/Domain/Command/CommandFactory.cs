/*
 * Maps activity names to command builders and creates a fresh command on each lookup, with its
 * Name set to the lookup key. Unknown names raise an invalid-command domain exception.
 */
using System;
using System.Collections.Generic;
using Evmeto.Common.Extensions;

namespace Evmeto.IntegrationPack.Autotask.Domain.Command
{
    public static class CommandFactory
    {
        private static readonly Dictionary<string, Func<string, object>> CommandHandlers = new Dictionary<string, Func<string, object>>
        {
            {
                CommandName("Create Resource"), cmdName => new CreateResourceCmd {Name = cmdName}
            },
            {
                CommandName("Update Resource"), cmdName => new UpdateResourceCmd {Name = cmdName}
            },
            {
                CommandName("Get Resource"), cmdName => new GetResourceCmd {Name = cmdName}
            },
            {
                CommandName("Delete Resource"), cmdName => new DeleteResourceCmd {Name = cmdName}
            }
        };

        public static IActivityCmd CreateCommand(string activityName)
        {
            return GetHandler(CommandName(activityName));
        }

        /// <summary>
        /// Builds a combined name, so activity "Get Resource", entity "Ticket" and request "Query"
        /// give "Get Resource - Ticket Query". Only the four plain names are registered in the
        /// table.
        /// </summary>
        public static IActivityCmd CreateRequestCommand(string activityName, string entity, string request)
        {
            return GetHandler(CommandName(activityName, entity, request));
        }

        private static IActivityCmd GetHandler(string cmdName)
        {
            if (CommandHandlers.TryGetValue(cmdName, out var cmdBuilder))
            {
                return (IActivityCmd) cmdBuilder(cmdName);
            }

            throw ExceptionFactory.InvalidCommand(cmdName);
        }

        private static string CommandName(string activityName, string entity = null, string request = null)
        {
            // With a null or empty entity, the activity name is used unchanged.
            return entity.IsNullOrEmpty() ? activityName : $"{activityName} - {entity} {request}";
        }
    }
}
