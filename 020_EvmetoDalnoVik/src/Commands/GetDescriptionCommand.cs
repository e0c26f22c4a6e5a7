/*
 * Implements Get-DalnoVikDescription, which looks up description strings for actions by numeric ID
 * or for requests by request number. It writes one string per input key. ProcessRecord checks the
 * license, builds a service, and dispatches on the parameter set to one of two loops that call the
 * same GetDescription method with a different entity name.
 */
using Evmeto.IntegrationLibrary.DalnoVik.Service;

using System;
using System.Collections.Generic;
using System.Management.Automation;

namespace Evmeto.DalnoVik.Commands
{
    [OutputType(typeof(string))]
    [Cmdlet(VerbsCommon.Get, "DalnoVikDescription")]
    public class GetDescriptionCommand : DalnoVikCommandBase
    {
        /// <summary>
        /// Binds from the pipeline by value only; unlike RequestNumber, it is not matched by
        /// property name.
        /// </summary>
        [Alias("Action ID")]
        [Parameter(ParameterSetName = "ByActionId", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public long[] ActionId
        { get; set; }

        [Alias("Request Number")]
        [Parameter(ParameterSetName = "ByRequestNumber", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        public string[] RequestNumber
        { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            var service = new DalnoVikService(ServiceConfig);

            // Any parameter set name other than the two handled here ends in a RuntimeException
            // rather than silently writing nothing.
            switch (ParameterSetName)
            {
                case "ByActionId":
                    GetActionDescription(ActionId, service);
                    break;
                case "ByRequestNumber":
                    GetRequestDescription(RequestNumber, service);
                    break;
                default:
                    throw new RuntimeException($"Invalid parameter set option: {ParameterSetName}");
            }

        }

        /// <summary>
        /// Takes the service through its IDalnoVikDescriptionService interface, so the concrete
        /// DalnoVikService must implement it.
        /// </summary>
        private void GetActionDescription(IEnumerable<long> actionIds, IDalnoVikDescriptionService service)
        {
            foreach (var actionId in actionIds)
            {
                // The "Action" entity name is paired with a long key here, while
                // GetRequestDescription pairs "Request" with a string key.
                var description = service.GetDescription("Action", actionId);
                WriteObject(description);
            }
        }

        private void GetRequestDescription(IEnumerable<string> requestNumbers, IDalnoVikDescriptionService service)
        {
            // Each request number yields one written description; an exception from the service
            // stops the remaining numbers in this array.
            foreach (var requestNumber in requestNumbers)
            {
                var description = service.GetDescription("Request", requestNumber);
                WriteObject(description);
            }
        }
    }
}
