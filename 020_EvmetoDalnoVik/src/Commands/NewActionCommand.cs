/*
 * Implements New-DalnoVikAction, which creates one action on each given request and writes the new
 * action ID. It builds the field values once per ProcessRecord by mapping the Values hashtable
 * against the provider's new-action inputs, adds the action type and, in the WithParentAction set,
 * the parent action ID, and reuses that one dictionary for every request number.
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
    [OutputType(typeof(long))]
    [Cmdlet(VerbsCommon.New, "DalnoVikAction")]
    public class NewActionCommand : DalnoVikCommandBase
    {
        [Alias("Request Number")]
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true, ParameterSetName = "Default")]
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true, ParameterSetName = "WithParentAction")]
        [ValidateNotNull]
        public string[] RequestNumber { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "Default")]
        [Parameter(Mandatory = true, ParameterSetName = "WithParentAction")]
        [ValidateNotNullOrEmpty]
        public string ActionType { get; set; }

        /// <summary>
        /// Exists only in the WithParentAction set; choosing that set is what adds PARENT_ACTION_ID
        /// to the values.
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "WithParentAction")]
        [ValidateNotNull]
        public long ParentActionId { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "Default")]
        [Parameter(Mandatory = true, ParameterSetName = "WithParentAction")]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            var service = new DalnoVikService(ServiceConfig);
            // The mapper is given the service's configured user date-time format, so it depends on
            // ServiceConfig having been loaded into the service first.
            var evMapper = new DalnoVikInputValueMapperIm(service.Config.UserDateTimeFormat);

            var provider = new DalnoVikProvider(service);

            var actionInputs = provider.NewActionInputs;
            // Mapped before the loop, so every request number in this call receives the same
            // dictionary instance.
            var newActionValues = ToDalnoVikValues(Values, evMapper, actionInputs);

            foreach (var requestNumber in RequestNumber)
            {
                // The ID returned by CreateAction is written as is; a failure on one request
                // number stops the remaining ones.
                var actionId = service.CreateAction(requestNumber, newActionValues);
                
                WriteObject(actionId);
            }
        }

        private Dictionary<string, object> ToDalnoVikValues(Hashtable values, DalnoVikInputValueMapperIm evMapper, IList<InputInfo> inputs)
        {
            var dalnoVikValues = values.ToDalnoVikValues(evMapper, inputs);

            // Dictionary.Add throws ArgumentException if the mapped values already contain this
            // key, so the Values hashtable must not produce ACTION_TYPE_NAME itself; the same
            // applies to PARENT_ACTION_ID below.
            dalnoVikValues.Add("ACTION_TYPE_NAME", ActionType);

            if (ParameterSetName == "WithParentAction")
            {
                dalnoVikValues.Add("PARENT_ACTION_ID", ParentActionId);
            }

            return dalnoVikValues;
        }
    }
}
