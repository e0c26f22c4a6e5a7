/*
 * Turns an activity's display name into a new command object by looking it up in a fixed table of
 * factory delegates; each delegate builds a command and sets its Name. CreateCommand normalizes
 * the name through CommandName, looks it up, casts the result to IActivityCmd, and throws through
 * ExceptionFactory when no entry matches. The table is built once, when the class is first used,
 * and is only read after that.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Evmeto.IntegrationPack.NagiosXi.Domain.Command;

namespace Evmeto.IntegrationPack.NagiosXi.Domain
{
    public static class CommandFactory
    {
        /// <summary>
        /// Keys use the dictionary's default case-sensitive comparison, so "get hosts" finds no
        /// entry; a repeated key would make the initializer's Add throw when the type is first
        /// touched.
        /// </summary>
        private static readonly Dictionary<string, Func<string, object>> CommandHandlers = new Dictionary<string, Func<string, object>>
        {
            {
                CommandName("Get Hosts"),
                cmdName => new GetHostsCmd {Name = cmdName}
            },
            {
                CommandName("Get Host Status"),
                cmdName => new GetHostStatusCmd {Name = cmdName}
            },
            {
                CommandName("Get Services"),
                cmdName => new GetServicesCmd {Name = cmdName}
            },
            {
                CommandName("Get Service Status"),
                cmdName => new GetServiceStatusCmd {Name = cmdName}
            },
            {
                CommandName("Get State History"),
                cmdName => new GetStateHistoryCmd {Name = cmdName}
            },
            {
                CommandName("Get Alerts"),
                cmdName => new GetAlertsCmd {Name = cmdName}
            },
            {
                CommandName("Get Log Entries"),
                cmdName => new GetLogEntriesCmd {Name = cmdName}
            },
            {
                CommandName("Get Scheduled Downtime"),
                cmdName => new GetScheduledDowntimeCmd {Name = cmdName}
            },
            {
                CommandName("Acknowledge Problem"),
                cmdName => new AcknowledgeProblemCmd {Name = cmdName}
            },
            {
                CommandName("Remove Acknowledgement"),
                cmdName => new RemoveAcknowledgementCmd {Name = cmdName}
            },
            {
                CommandName("Schedule Downtime"),
                cmdName => new ScheduleDowntimeCmd {Name = cmdName}
            },
            {
                CommandName("Monitor Alerts"),
                cmdName => new MonitorAlertsCmd {Name = cmdName}
            },
            {
                CommandName("Monitor Log Entries"),
                cmdName => new MonitorLogEntriesCmd {Name = cmdName}
            },
            {
                CommandName("Monitor Host Status"),
                cmdName => new MonitorHostStatusCmd {Name = cmdName}
            },
            {
                CommandName("Monitor Service Status"),
                cmdName => new MonitorServiceStatusCmd {Name = cmdName}
            },
        };

        public static IActivityCmd CreateCommand(string activityName)
        {
            var commandName = CommandName(activityName);

            if (CommandHandlers.TryGetValue(commandName, out Func<string, object> commandHandler))
            {
                // The delegate runs on every call, so each request gets a new command instance;
                // the cast relies on every registered type implementing IActivityCmd.
                return (IActivityCmd)commandHandler(commandName);
            }

            throw ExceptionFactory.InvalidCommand(commandName);
        }

        /// <summary>
        /// Formats with the invariant culture, which gives a string back unchanged; a null name
        /// becomes an empty string, which matches no key and so ends in the InvalidCommand throw.
        /// </summary>
        private static string CommandName(string activityName)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}", activityName);
        }
    }
}
