/*
 * Closes each given request number and sends the same set of close values for every one of them.
 * The optional -Values hashtable is mapped once before the loop starts, against the provider's
 * close-request input definitions and the configured user date-time format.
 */
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Extensions;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationLibrary.DalnoVik.Service;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.DalnoVik.Commands
{
    [Cmdlet(VerbsCommon.Close, "DalnoVikRequest")]
    [OutputType(typeof(string))]
    public class CloseRequestCommand : DalnoVikCommandBase
    {
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [Alias("Request Number")]
        public string[] RequestNumber { get; set; }
        
        [Parameter(Mandatory = false)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();
            
            var service = new DalnoVikService(ServiceConfig);
            var provider = new DalnoVikProvider(service);
            var inputs = provider.CloseRequestInputs;
            var inputMapper = new DalnoVikInputValueMapperIm(service.Config.UserDateTimeFormat);
            // The mapping runs before the loop, so an invalid value throws before any request is
            // closed.
            var evValues = ToDalnoVikValues(inputMapper, inputs);
            foreach (string reqNo in RequestNumber)
            {
                service.CloseRequest(reqNo, evValues);
                // Each closed request number is written back so it can be piped onward.
                WriteObject(reqNo);
            }
        }

        Dictionary<string, object> ToDalnoVikValues(DalnoVikInputValueMapperIm evMapper, IList<InputInfo> inputs)
        {
            // Values is bound only when -Values is given. Without it an empty dictionary is sent,
            // so requests close with no extra values.
            if (!Values.IsNotNull())
            {
                return new Dictionary<string, object>();
            }

            return Values.ToDalnoVikValues(evMapper, inputs);
        }
    }
}
