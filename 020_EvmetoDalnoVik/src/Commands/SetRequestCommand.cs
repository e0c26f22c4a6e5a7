/*
 * Updates fields on one or more requests. Values is mapped once against the provider's set-request
 * inputs, using the user date format. UpdateRequest is then called for each request number with
 * the same dictionary, and each number is written out after its update returns, so numbers can
 * flow on down the pipeline.
 */
using System.Collections;
using System.Collections.Generic;
using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Exceptions;
using Evmeto.DalnoVik.Extensions;
using ExceptionFactory = Evmeto.DalnoVik.Exceptions.ExceptionFactory;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationLibrary.DalnoVik.Service;
using Evmeto.Management.Common.Licensing.Validator;
using System.Management.Automation;

namespace Evmeto.DalnoVik.Commands
{
    [Cmdlet(VerbsCommon.Set, "DalnoVikRequest")]
    [OutputType(typeof(string))]
    public class SetRequestCommand : DalnoVikCommandBase
    {
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [Alias("Request Number")]
        [ValidateNotNull]
        public string[] RequestNumber { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();
            
            var svc = new DalnoVikService(ServiceConfig);
            var provider = new DalnoVikProvider(svc);
            IList<InputInfo> infos = provider.SetRequestInputs;
            var evMapper = new DalnoVikInputValueMapperIm(svc.Config.UserDateTimeFormat);
            // Values is mandatory here, unlike in Resume, so it is mapped with no null check.
            Dictionary<string, object> paramValues = Values.ToDalnoVikValues(evMapper, infos);

            foreach (string requestNum in RequestNumber)
            {
                // A failing update stops the loop; earlier numbers stay updated and are already
                // written out.
                svc.UpdateRequest(requestNum, paramValues);
                WriteObject(requestNum);
            }
        }
    }
}
