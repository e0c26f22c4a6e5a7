/*
 * Maps activity names to command objects. A static table keyed by name holds one constructor
 * delegate per supported activity. Each lookup builds a fresh command and gives it the key string
 * as its Name. Plain activities look up by their name alone, while request-style activities
 * compose a longer key from activity, entity and request before the same lookup. An unmatched key
 * ends in the InvalidCommand exception.
 */
using System;
using System.Collections.Generic;
using Evmeto.Common.Extensions;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public static class CommandFactory
    {
        /// <summary>
        /// Keys are built with CommandName and no entity, so each key is just the activity text,
        /// such as "Clear Alert". The dictionary uses the default ordinal, case-sensitive comparer.
        /// A repeated key would throw while the static table is being built, failing the first use
        /// of the class.
        /// </summary>
        private static readonly Dictionary<string, Func<string, object>> CommandHandlers
            = new Dictionary<string, Func<string, object>>
            {
                {
                    CommandName("Acknowledge Alert"), cmdName => new AcknowledgeAlertCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Un-Acknowledge Alert"), cmdName => new UnacknowledgeAlertCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Get Alert"), cmdName => new GetAlertCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Get Alert History"), cmdName => new GetAlertHistoryCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Get Trigger Object"), cmdName => new GetTriggerObjectCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Clear Alert"), cmdName => new ClearAlertCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Monitor Alert"), cmdName => new MonitorAlertCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Monitor Alert History"), cmdName => new MonitorAlertHistoryCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Suppress Alert"), cmdName => new SuppressAlertCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Resume Alert"), cmdName => new ResumeAlertCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Get Suppressed"), cmdName => new GetSuppressedCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Manage Node"), cmdName => new ManageNodeCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Un-Manage Node"), cmdName => new UnmanageNodeCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Set Alert Note"), cmdName => new SetAlertNoteCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Set Custom Property"), cmdName => new SetCustomPropertyCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Get Node"), cmdName => new GetNodeCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Create Node"), cmdName => new CreateNodeCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Update Node"), cmdName => new UpdateNodeCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Delete Node"), cmdName => new DeleteNodeCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Add Poller"), cmdName => new AddPollerCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Get Poller"), cmdName => new GetPollerCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Remove Poller"), cmdName => new RemovePollerCmd
                    {
                        Name = cmdName
                    }
                },
                {
                    CommandName("Get Engine"), cmdName => new GetEngineCmd
                    {
                        Name = cmdName
                    }
                }
            };

        /// <summary>
        /// For activities identified only by name; a new instance is returned on every call, so no
        /// command object is shared between calls.
        /// </summary>
        public static IActivityCmd CreateCommand(string activityName)
        {
            var cmdName = CommandName(activityName);
            return GetHandler(cmdName);
        }

        /// <summary>
        /// With activity "Get", entity "Node" and request "Query", the key is "Get - Node Query",
        /// which is found only if the table holds that exact text. An empty or null entity
        /// collapses the key to the activity name and ignores request.
        /// </summary>
        public static IActivityCmd CreateRequestCommand(string activityName, string entity, string request)
        {
            var cmdName = CommandName(activityName, entity, request);
            return GetHandler(cmdName);
        }

        private static IActivityCmd GetHandler(string cmdName)
        {
            Func<string, object> handler;
            // The delegate receives the key and stamps it into the command's Name; the cast
            // assumes every delegate in the table returns an IActivityCmd.
            if (CommandHandlers.TryGetValue(cmdName, out handler))
            {
                return (IActivityCmd) handler(cmdName);
            }

            // Unknown names, including ones that differ only in case or spacing, reach this throw
            // rather than returning null.
            throw ExceptionFactory.InvalidCommand(cmdName);
        }

        private static string CommandName(string activityName, string entity = null, string request = null)
        {
            // Request only matters when entity has text; a null request with entity "Node" still
            // yields a trailing space, as in "Get - Node ".
            return entity.IsNullOrEmpty() ? activityName : $"{activityName} - {entity} {request}";
        }
    }
}
