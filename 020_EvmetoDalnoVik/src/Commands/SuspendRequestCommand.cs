/*
 * Implements Suspend-DalnoVikRequest, which suspends each given request and writes its request
 * number once the service call returns. Optional Values are mapped against the provider's
 * suspend-request inputs, and an empty dictionary is used when none are supplied.
 */
using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Extensions;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationLibrary.DalnoVik.Service;

using Evmeto.IntegrationModule.Common.Extensions;

using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;

namespace Evmeto.DalnoVik.Commands
{
    [OutputType(typeof(string))]
    [Cmdlet(VerbsLifecycle.Suspend, "DalnoVikRequest")]
    public class SuspendRequestCommand : DalnoVikCommandBase
    {
        [Alias("Request Number")]
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        public string[] RequestNumber { get; set; }

        /// <summary>
        /// Optional; ValidateNotNull rejects an explicit $null, while leaving the parameter out
        /// keeps it null, which ToDalnoVikValues handles.
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            var service = new DalnoVikService(ServiceConfig);
            var provider = new DalnoVikProvider(service);

            var inputs = provider.SuspendRequestInputs;

            var evMapper = new DalnoVikInputValueMapperIm(service.Config.UserDateTimeFormat);
            
            // Computed once and shared by every request number in this call.
            var suspendRequestValues = ToDalnoVikValues(evMapper, inputs);

            foreach (var requestNumber in RequestNumber)
            {
                // A service exception stops the loop, so the failing request number and all later
                // ones are not written.
                service.SuspendRequest(requestNumber, suspendRequestValues);

                WriteObject(requestNumber);
            }
        }

        private Dictionary<string, object> ToDalnoVikValues(DalnoVikInputValueMapperIm evMapper, IList<InputInfo> inputs)
        {
            // When no Values are bound, an empty dictionary is returned so SuspendRequest still
            // gets a non-null argument.
            if (!Values.IsNotNull())
                return new Dictionary<string, object>();

            return Values.ToDalnoVikValues(evMapper, inputs);
        }
    }
}
