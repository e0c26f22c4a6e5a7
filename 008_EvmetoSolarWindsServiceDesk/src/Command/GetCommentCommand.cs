/*
 * Implements Get-SolarWindsComment, which lists the comments of one record or returns a single
 * comment from them. ProcessRecord checks the license and then picks a path by parameter set. Both
 * paths go through GetAllComments, which builds a fresh service from the configuration, resolves
 * the user's record type to an ObjectDef and asks the service for that record's comments.
 */
using Evmeto.SolarWinds.ServiceDesk.Common;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;
using Evmeto.SolarWinds.ServiceDesk.Library.Service.Data;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.SolarWinds.ServiceDesk.Command
{
    [Cmdlet(VerbsCommon.Get, "SolarWindsComment", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public class GetCommentCommand : SolarWindsCommand
    {
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "Default", Mandatory = true)]
        [Parameter(ParameterSetName = "ByCommentId", Mandatory = true)]
        public string RecordType { get; set; }

        [Parameter(ParameterSetName = "Default", Mandatory = true, ValueFromPipelineByPropertyName = true)]
        [Parameter(ParameterSetName = "ByCommentId", Mandatory = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [ValidateRange(1, long.MaxValue)]
        public long RecordId { get; set; }

        /// <summary>
        /// Only the ByCommentId set takes this parameter, and that set is what switches
        /// ProcessRecord to the single-comment path.
        /// </summary>
        [Parameter(ParameterSetName = "ByCommentId", Mandatory = true)]
        [ValidateNotNull]
        [ValidateRange(1, long.MaxValue)]
        public long CommentId { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            if (ParameterSetName == "ByCommentId")
            {
                GetCommentById(CommentId);
            }
            else
            {
                GetComments();
            }
        }

        /// <summary>
        /// There is no direct lookup of one comment: every comment of RecordId is fetched and the
        /// first with a matching CommentId is kept, so an ID that belongs to another record is
        /// reported as not found.
        /// </summary>
        private void GetCommentById(long commentId)
        {
            Comment comment = GetAllComments()
                .FirstOrDefault(c => c.CommentId == commentId);

            // A missing match throws rather than writing nothing, which ends this pipeline input
            // with an error.
            if (comment == null)
            {
                throw new RuntimeException(string.Format("Comment record not found for comment ID {0}", commentId));
            }

            WriteObject(comment.ToPsObject());
        }

        private void GetComments()
        {
            foreach (Comment comment in GetAllComments())
            {
                WriteObject(comment.ToPsObject());
            }
        }

        private IEnumerable<Comment> GetAllComments()
        {
            SolarWindsService service = new SolarWindsService(GetServiceConfig());
            ObjectDef objectDef = ModuleConfig.Create(service).GetObjectDef(RecordType);
            return service.GetComments(objectDef.RecordType, RecordId);
        }
    }
}
