/*
 * Maps an activity name, optionally combined with an entity and request, to a new command instance
 * whose Name is the combined key. Lookup goes through a static table of factory delegates, and an
 * unknown key throws the invalid-command exception. Each call builds a fresh command, so instances
 * are not shared between runs.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.Common.Extensions;

namespace Evmeto.IntegrationPack.Ivanti.Domain.Command
{
    public static class CommandFactory
    {
        public static IActivityCmd CreateCommand(string activityName) => GetHandler(CommandName(activityName));

        public static IActivityCmd CreateRequestCommand(string activityName, string entity, string request) => 
            GetHandler(CommandName(activityName, entity, request));

        private static IActivityCmd GetHandler(string cmdName)
		{
            // The key must match exactly, since the dictionary uses the default case-sensitive
            // string comparer.
            if (CommandHandlers.TryGetValue(cmdName, out Func<string, object> handlerFactory))
            {
                return (IActivityCmd)handlerFactory(cmdName);
            }

            throw ExceptionFactory.InvalidCommand(cmdName);
		}

        /// <summary>
        /// With no entity the key is just the activity name; otherwise "Get Business Object",
        /// "Incident", "Query" gives "Get Business Object - Incident Query", which must also appear
        /// in the table or GetHandler throws.
        /// </summary>
        private static string CommandName(string activityName, string entity = null, string request = null)
        {
            return entity.IsNullOrEmpty() 
                ? activityName 
                : activityName + " - " + entity + " " + request;
        }

        /// <summary>
        /// Keys are built with CommandName so they match lookups; a repeated key would make this
        /// initializer throw when the type is first used.
        /// </summary>
        private static readonly Dictionary<string, Func<string, object>> CommandHandlers = new Dictionary<string, Func<string, object>>
        {
{ CommandName("Create Business Object"), (cmdName) => new CreateBusinessObjectCmd { Name = cmdName }},
{ CommandName("Update Business Object"), (cmdName) => new UpdateBusinessObjectCmd { Name = cmdName }},
{ CommandName("Delete Business Object"), (cmdName) => new DeleteBusinessObjectCmd { Name = cmdName }},
{ CommandName("Get Business Object"), (cmdName) => new GetBusinessObjectsCmd { Name = cmdName }},
{ CommandName("Monitor Business Object"), (cmdName) => new MonitorBusinessObjectCmd { Name = cmdName }},
{ CommandName("Create Relationship"), (cmdName) => new CreateBusinessObjectRelationCmd { Name = cmdName }},
{ CommandName("Delete Relationship"), (cmdName) => new DeleteBusinessObjectRelationCmd { Name = cmdName }},
{ CommandName("Get Relationship"), (cmdName) => new GetBusinessObjectRelationsCmd { Name = cmdName }},
{ CommandName("Upload Attachment"), (cmdName) => new UploadAttachmentCmd { Name = cmdName }},
{ CommandName("Download Attachment"), (cmdName) => new DownloadAttachmentCmd { Name = cmdName }},
        };
    }
}
