/*
 * Fetches comments for actions or for requests, depending on which parameter set is bound. Each id
 * or request number gets its own GetComment call on the comment service, tagged with the entity
 * kind "Action" or "Request", and each result is written as it arrives.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.DalnoVik.Service;

namespace Evmeto.DalnoVik.Commands
{
    [Cmdlet(VerbsCommon.Get, "DalnoVikComment")]
    [OutputType(typeof(string))]
    public class GetCommentCommand : DalnoVikCommandBase
    {
        /// <summary>
        /// Action ids bind from the pipeline by value only. Unlike RequestNumber there is no
        /// by-property-name binding, so the "Action ID" alias does not pick up properties of piped
        /// objects.
        /// </summary>
        [Parameter(
            ParameterSetName = "ByActionId",
            Mandatory = true,
            ValueFromPipeline = true)]
        [ValidateNotNull]
        [Alias("Action ID")]
        public long[] ActionId { get; set; }
        
        [Parameter(
            ParameterSetName = "ByRequestNumber",
            Mandatory = true,
            ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        [Alias("Request Number")]
        public string[] RequestNumber { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();
            var service = new DalnoVikService(ServiceConfig);

            switch (ParameterSetName)
            {
                case "ByActionId":
                    GetActionComment(ActionId, service);
                    break;

                case "ByRequestNumber":
                    GetRequestComment(RequestNumber, service);
                    break;

                default:
                    // Reached only if the parameter set name matches neither literal above. These
                    // names must stay in step with the strings in the Parameter attributes.
                    throw new RuntimeException("Invalid parameter set option: " + ParameterSetName);
            }
        }

        void GetActionComment(IEnumerable<long> actionIds, IDalnoVikCommentService service)
        {
            foreach (var actionId in actionIds)
            {
                var comment = service.GetComment("Action", actionId);
                WriteObject(comment);
            }
        }

        void GetRequestComment(IEnumerable<string> requestNumbers, IDalnoVikCommentService service)
        {
            foreach (string requestNumber in requestNumbers)
            {
                var comment = service.GetComment("Request", requestNumber);
                WriteObject(comment);
            }
        }
    }
}
