/*
 * Maps an activity name to a newly built command. It looks the name up in a fixed table, and each
 * handler creates a command whose Name is set to the key it matched. An unknown name throws
 * InvalidCommandEx.
 */
using System.Collections.Generic;
using Evmeto.Common.Extensions;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command
{
    public static class CommandFactory
    {
        /// <summary>
        /// Keys are built with CommandName and no entity, so each key is the plain activity name.
        /// </summary>
        private static readonly Dictionary<string, System.Func<string, object>> CommandHandlers =
            new Dictionary<string, System.Func<string, object>>
            {
                { CommandName("Add Alert Note"), cmdName => new AddAlertNoteCmd{ Name = cmdName } },
                { CommandName("Cancel Alert"), cmdName => new CancelAlertCmd{ Name = cmdName } },
                { CommandName("Suspend Alert"), cmdName => new SuspendAlertCmd{Name = cmdName} },
                { CommandName("Release Alert Ownership"), cmdName => new ReleaseAlertOwnerCmd{Name = cmdName} },
                { CommandName("Assign Alert"), cmdName => new AssignAlertCmd{Name = cmdName} },
                { CommandName("Get Alert"), cmdName => new GetAlertCmd{Name = cmdName} },
                { CommandName("Get Resource"), cmdName => new GetResourceCmd{Name = cmdName} },
                { CommandName("Get User"), cmdName => new GetUserCmd{Name = cmdName} },
                { CommandName("Monitor Alert"), cmdName => new MonitorAlertCmd{Name = cmdName} }
            };

        public static IActivityCmd CreateCommand(string activityName)
        {
            return GetHandler(CommandName(activityName));
        }

        public static IActivityCmd CreateRequestCommand(string activityName, string entity, string request)
        {
            // With a non-empty entity, the lookup key is the composite name, and it must match a
            // table key exactly.
            return GetHandler(CommandName(activityName, entity, request));
        }

        private static IActivityCmd GetHandler(string cmdName)
        {
            System.Func<string, object> handler;
            if (CommandHandlers.TryGetValue(cmdName, out handler))
                return (IActivityCmd)handler(cmdName);

            throw ExceptionFactory.InvalidCommandEx(cmdName);
        }

        private static string CommandName(string activityName, string entity = null, string request = null)
        {
            // A null or empty entity returns activityName alone and ignores request.
            // CommandName("Get", "Alert", "Open") gives "Get - Alert Open".
            return entity.IsNullOrEmpty() ? activityName : $"{activityName} - {entity} {request}";
        }
    }
}
