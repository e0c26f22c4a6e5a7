/*
 * Upload Attachment activity. Both Design and Execute delegate to a command that CommandFactory
 * builds on each call, keyed by the display name that also labels the activity.
 */
using Evmeto.IntegrationPack.Ivanti.Context;
using Evmeto.IntegrationPack.Ivanti.Domain.Command;
using Evmeto.IntegrationPack.Ivanti.Domain.Strings;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Activities
{    
    [Activity(Display.UploadAttachment)]
    public class UploadAttachment : ActivityBase
    {
        protected override void Design(IDesignContext ctx) =>
            CommandFactory.CreateCommand(Display.UploadAttachment).Design(ctx);

        protected override void Execute(IExecuteContext ctx) =>
            CommandFactory.CreateCommand(Display.UploadAttachment).Execute(ctx);
    }
}
