/*
 * Flattens a Service Desk Comment into a PowerShell object with a fixed set of note properties, so
 * commands can emit comments to the pipeline. Author fields come from the nested User. Both dates
 * go through SolarWindsValueConverter with DateTimeOffset as the target type.
 */
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;
using Evmeto.SolarWinds.ServiceDesk.Library.Service.Data;

namespace Evmeto.SolarWinds.ServiceDesk.Command
{
    public static class CommentExtensions
    {
        public static PSObject ToPsObject(this Comment comment)
        {
            var psObject = new PSObject();
            var valueConverter = new SolarWindsValueConverter();

            psObject.Properties.Add(new PSNoteProperty("CommentId", comment.CommentId));
            psObject.Properties.Add(new PSNoteProperty("CommentText", comment.CommentText));
            // comment.User is read with no null check, so every comment passed in must carry a
            // user.
            psObject.Properties.Add(new PSNoteProperty("CreatedByUserId", comment.User.Id));
            psObject.Properties.Add(new PSNoteProperty("CreatedByUserName", comment.User.Name));
            psObject.Properties.Add(new PSNoteProperty("CreatedByUserEmail", comment.User.Email));
            // A new converter is created on each call, and CreateDate and UpdateDate are converted
            // the same way.
            psObject.Properties.Add(new PSNoteProperty("CreateDate", valueConverter.Convert(comment.CreateDate, typeof(System.DateTimeOffset))));
            psObject.Properties.Add(new PSNoteProperty("IsPrivate", (comment).IsPrivate));
            psObject.Properties.Add(new PSNoteProperty("IsTask", (comment).IsTask));
            psObject.Properties.Add(new PSNoteProperty("ParentRecordId", (comment).ParentRecordId));
            psObject.Properties.Add(new PSNoteProperty("ParentType", (comment).ParentType));
            psObject.Properties.Add(new PSNoteProperty("UpdateDate", valueConverter.Convert(comment.UpdateDate, typeof(System.DateTimeOffset))));

            return psObject;
        }
    }
}
