/*
 * Turns an activity's category and name into a fresh command object through a static lookup table.
 * CreateCommand builds the key with MakeUniqueCommandName, finds the matching delegate in
 * CommandHandlers and invokes it with that same key. Each command's Name therefore becomes the
 * combined string, which ActivityCommand later puts in front of its failure messages. An unknown
 * pair is not mapped to any default; it produces the exception from
 * ExceptionFactory.CommandNotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Sccm;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Scom;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands
{
    public static class CommandFactory
    {
        /// <summary>
        /// Returns a new instance on every call; nothing is cached, so two calls with the same pair
        /// give separate command objects with their own state.
        /// </summary>
        public static IActivityCommand CreateCommand(string commandCategory, string commandName)
        {
            // For example, ("SCCM", "Get Device") becomes "SCCM: Get Device", which is both the
            // lookup key and the name given to the command.
            var cmdName = MakeUniqueCommandName(commandCategory, commandName);

            Func<string, object> commandHandler;
            // The dictionary uses the default string comparer, so matching is exact and
            // case-sensitive: "sccm", or an extra space around the name, misses the entry.
            if (CommandHandlers.TryGetValue(cmdName, out commandHandler))
            {
                // The delegates are typed to return object, so this cast supplies the interface
                // type; an object that does not implement IActivityCommand would fail here with
                // InvalidCastException.
                return (IActivityCommand)commandHandler(cmdName);
            }

            throw ExceptionFactory.CommandNotSupportedException(cmdName);
        }

        /// <summary>
        /// The table and CreateCommand both build keys through this one method, so any change to
        /// the format changes every key the same way. The invariant culture keeps keys identical on
        /// every machine.
        /// </summary>
        private static string MakeUniqueCommandName(string commandCategory, string commandName)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}: {1}", commandCategory, commandName);
        }

        #region command handlers

        /// <summary>
        /// Built once when the class is first used. The collection initializer calls Add, so a
        /// duplicated key would throw during type initialization and leave the whole factory
        /// unusable.
        /// </summary>
        private static readonly Dictionary<string, Func<string, object>> CommandHandlers = new Dictionary<string, Func<string, object>>
        {
            {MakeUniqueCommandName("SCCM", "Create Software Update Group"), name => new CreateSoftwareUpdateGroupCmd() {Name = name}},
            {MakeUniqueCommandName("SCCM", "Update Software Update Group"), name => new UpdateSoftwareUpdateGroupCmd() {Name = name}},
            {MakeUniqueCommandName("SCCM", "Add Software Update To Group"),  name => new AddSoftwareUpdateToGroupCmd() {Name = name}},
            {MakeUniqueCommandName("SCCM", "Get Software Update Group"),     name => new GetSoftwareUpdateGroupCmd() {Name = name}},
            {MakeUniqueCommandName("SCCM", "Get Software Update"),           name => new GetSoftwareUpdateCmd() {Name = name}},
            {MakeUniqueCommandName("SCCM", "Import Computer"),               name => new ImportComputerCmd() {Name = name}},
            {MakeUniqueCommandName("SCCM", "Start Content Distribution"),    name => new StartContentDistributionCmd() {Name = name}},
            {MakeUniqueCommandName("SCCM", "Remove Device"),                  name => new RemoveDeviceCmd() {Name = name}},
            {MakeUniqueCommandName("SCCM", "Get Device"),                     name => new GetDeviceCmd() {Name = name}},
            {MakeUniqueCommandName("SCCM", "Create Package"),                 name => new CreatePackageCmd() {Name = name}},
            {MakeUniqueCommandName("SCCM", "Update Package"),                 name => new UpdatePackageCmd() {Name = name}},
            {MakeUniqueCommandName("SCCM", "Get Package"),                    name => new GetPackageCmd() {Name = name}},
            {MakeUniqueCommandName("SCCM", "Create Program"),                 name => new CreateProgramCmd() {Name = name}},

            {MakeUniqueCommandName("SCOM", "Start Task"),                     name => new StartScomTaskCmd() {Name = name}},
            {MakeUniqueCommandName("SCOM", "Get Class"),                      name => new GetScomClassCmd() {Name = name}},
            {MakeUniqueCommandName("SCOM", "Get Management Pack"),            name => new GetScomManagementPackCmd() {Name = name}},
            {MakeUniqueCommandName("SCOM", "Get Rule"),                       name => new GetScomRuleCmd() {Name = name}},
            {MakeUniqueCommandName("SCOM", "Get Monitor"),                    name => new GetScomMonitorCmd() {Name = name}},
            {MakeUniqueCommandName("SCOM", "Get Class Instance"),             name => new GetScomClassInstanceCmd() {Name = name}},
            {MakeUniqueCommandName("SCOM", "Get Task"),                       name => new GetScomTaskCmd() {Name = name}},
            {MakeUniqueCommandName("SCOM", "Get Task Result"),                name => new GetScomTaskResultCmd() {Name = name}},
            {MakeUniqueCommandName("SCOM", "Reset Monitoring State"),         name => new ResetMonitoringStateCmd() {Name = name}},
            {MakeUniqueCommandName("SCOM", "Get Alert"),                      name => new GetScomAlertCmd() {Name = name}},
            {MakeUniqueCommandName("SCOM", "Install Agent"),                  name => new InstallAgentCmd() {Name = name}}
        };

        #endregion        
    }
}
