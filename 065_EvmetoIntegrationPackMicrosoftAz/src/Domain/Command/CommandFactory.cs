/*
 * Turns an activity name into a new command object for that activity. The name is looked up in a
 * table of fourteen builders, and the chosen builder creates the command and sets its Name to the
 * same string, so every command built here carries the exact name it was requested with.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Exception;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
    public static class CommandFactory
    {
        /// <summary>
        /// Keys are matched with the dictionary's default ordinal, case-sensitive comparer, so "get
        /// user" is not found. The builders return object, which is why CreateCommand has to cast
        /// the result.
        /// </summary>
        private static readonly Dictionary<string, Func<string, object>> CommandHandlers = new Dictionary<string, Func<string, object>>
        {
            { "Add User", name => new AddUserCmd { Name = name } },
            { "Update User", name => new UpdateUserCmd { Name = name } },
            { "Add User License", name => new AddUserLicenseCmd { Name = name } },
            { "Get User License", name => new GetUserLicenseCmd { Name = name } },
            { "Remove User License", name => new RemoveUserLicenseCmd { Name = name } },
            { "Update User UPN", name => new UpdateUserUpnCmd { Name = name } },
            { "Update User Password", name => new UpdateUserPasswordCmd { Name = name } },
            { "Remove User", name => new RemoveUserCmd { Name = name } },
            { "Get User", name => new GetUserCmd { Name = name } },
            { "Get Users", name => new GetUsersCmd { Name = name } },
            { "Get Groups", name => new GetGroupsCmd { Name = name } },
            { "Get Group Members", name => new GetGroupMembersCmd { Name = name } },
            { "Add Group Member", name => new AddGroupMemberCmd { Name = name } },
            { "Remove Group Member", name => new RemoveGroupMemberCmd { Name = name } },
        };

        public static IActivityCommand CreateCommand(string commandName)
        {
            if (CommandHandlers.TryGetValue(commandName, out var createCommand))
            {
                return (IActivityCommand)createCommand(commandName);
            }

            // Unknown names end here with an exception from ExceptionFactory; a null name makes
            // TryGetValue throw ArgumentNullException before this point.
            throw ExceptionFactory.CommandNotSupportedException(commandName);
        }
    }
}
