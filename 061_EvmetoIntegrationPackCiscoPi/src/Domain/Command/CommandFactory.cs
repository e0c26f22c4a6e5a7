/*
 * Maps activity names to constructors and builds a fresh command for each request, with its Name
 * set to the name it was found under. Keys and lookups both pass through CommandName, so they are
 * formatted the same way. Matching uses the dictionary's default comparer, which is
 * case-sensitive.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain.Command
{
    public static class CommandFactory
    {
        /// <summary>
        /// Each lambda receives the formatted name, which the command later uses in its validation
        /// exceptions and its error reports.
        /// </summary>
        private static readonly Dictionary<string, System.Func<string, object>> CommandHandlers
            = new Dictionary<string, System.Func<string, object>>
              {
                  {CommandName("Get Access Points"), cmdName => new GetAccessPointsCmd { Name = cmdName }},
                  {CommandName("Get Alarms"), cmdName => new GetAlarmsCmd { Name = cmdName }},
                  {CommandName("Get Events"), cmdName => new GetEventsCmd { Name = cmdName }},
                  {CommandName("Get Devices"), cmdName => new GetDevicesCmd { Name = cmdName }},
                  {CommandName("Monitor Alarms"), cmdName => new MonitorAlarmsCmd { Name = cmdName }},
                  {CommandName("Monitor Events"), cmdName => new MonitorEventsCmd { Name = cmdName }}
              };

        public static IActivityCmd CreateCommand(string activityName)
        {
            string fqCmdName = CommandName(activityName);
            System.Func<string, object> createCmd;
            if (CommandHandlers.TryGetValue(fqCmdName, out createCmd))
            {
                return (IActivityCmd) createCmd(fqCmdName);
            }

            // A name not in the table ends here with an exception rather than a null command.
            throw ExceptionFactory.InvalidCommand(fqCmdName);
        }

        private static string CommandName(string activityName)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}", activityName);
        }
    }
}
