/*
 * Completes actions on one request. Values are mapped once against the provider's complete-action
 * inputs. The ByActionId set then ends each listed action id on that request in turn, while the
 * default set makes a single EndAction call for the request. The request number is written to the
 * pipeline after each call.
 */
using Evmeto.DalnoVik.Common;
using static Evmeto.DalnoVik.Common.Strings.ParameterSets;
using Evmeto.DalnoVik.Extensions;
using Evmeto.IntegrationLibrary.DalnoVik.Service;
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;

namespace Evmeto.DalnoVik.Commands
{
    [Cmdlet(VerbsLifecycle.Complete, "DalnoVikAction")]
    [OutputType(typeof(string))]
    public class CompleteActionCommand : DalnoVikCommandBase
    {
        [Parameter(ParameterSetName = Default, Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [Parameter(ParameterSetName = ByActionId, Mandatory = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        [Alias("Request Number")]
        public string RequestNumber { get; set; }

        [Parameter(ParameterSetName = Default, Mandatory = false)]
        [Parameter(ParameterSetName = ByActionId, Mandatory = false)]
        [ValidateNotNull]
        public Hashtable Values { get; set; } = new Hashtable();
        
        [Parameter(ParameterSetName = ByActionId, Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [Alias("Action ID")]
        public long[] ActionId { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();
            
            var service = new DalnoVikService(ServiceConfig);
            var inputs = new DalnoVikProvider(service).CompleteActionInputs;
            var inputMapper = new DalnoVikInputValueMapperIm(service.Config.UserDateTimeFormat);
            var evValues = Values.ToDalnoVikValues(inputMapper, inputs);

            if (ParameterSetName == ByActionId)
            {
                CompleteByActionId(service, evValues);
                return;
            }

            CompleteAllActions(service, evValues);
        }

        private void CompleteByActionId(IDalnoVikService service, IDictionary<string, object> evValues)
        {
            foreach (var reqNo in ActionId)
            {
                // The same dictionary is reused, so ACTION_ID is overwritten on each pass and each
                // call carries only the current id. For example, ids 5 and 7 give two EndAction
                // calls on the same request, carrying 5 and then 7.
                evValues["ACTION_ID"] = reqNo;
                service.EndAction(RequestNumber, evValues);
                WriteObject(RequestNumber);
            }
        }

        private void CompleteAllActions(IDalnoVikService service, IDictionary<string, object> evValues)
        {
            // No ACTION_ID key is set here, so the service receives only the mapped values.
            service.EndAction(RequestNumber, evValues);
            WriteObject(RequestNumber);
        }
    }
}
