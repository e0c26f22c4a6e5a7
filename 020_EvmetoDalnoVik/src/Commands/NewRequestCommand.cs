/*
 * Creates one request. After the licence check, it maps the optional Values hashtable to service
 * field values, using the provider's new-request inputs and a mapper built from the user date
 * format. It then adds the catalog code or GUID chosen by the parameter set. The resulting
 * dictionary goes to CreateRequest, and the returned request number is written out.
 */
using System.Collections;
using System.Collections.Generic;
using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Exceptions;
using Evmeto.DalnoVik.Extensions;
using ExceptionFactory = Evmeto.DalnoVik.Exceptions.ExceptionFactory;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationLibrary.DalnoVik.Service;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Management.Common.Licensing.Validator;
using System.Management.Automation;

namespace Evmeto.DalnoVik.Commands
{
    /// <summary>
    /// Registered as New-DalnoVikRequest. It outputs the number of the created request.
    /// </summary>
    [Cmdlet(VerbsCommon.New, "DalnoVikRequest")]
    [OutputType(typeof(string))]
    public class NewRequestCommand : DalnoVikCommandBase
    {
        [Parameter(Mandatory = true, ParameterSetName = "WithCatalogCode")]
        [ValidateNotNullOrEmpty]
        public string CatalogCode { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "WithCatalogGuid")]
        [ValidateNotNullOrEmpty]
        public string CatalogGuid { get; set; }

        /// <summary>
        /// Optional in both sets; without it only the catalog key is sent.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "WithCatalogCode")]
        [Parameter(Mandatory = false, ParameterSetName = "WithCatalogGuid")]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            var svc = new DalnoVikService(ServiceConfig);
            var provider = new DalnoVikProvider(svc);
            IList<InputInfo> infos = provider.NewRequestInputs;
            var evMapper = new DalnoVikInputValueMapperIm(svc.Config.UserDateTimeFormat);
            Dictionary<string, object> paramValues = ToDalnoVikValues(evMapper, infos);
            string requestNumber = svc.CreateRequest(paramValues);

            WriteObject(requestNumber);
        }

        private Dictionary<string, object> ToDalnoVikValues(DalnoVikInputValueMapperIm evMapper, IList<InputInfo> inputs)
        {
            // Starts empty so the catalog key can still be added when Values is omitted.
            var result = new Dictionary<string, object>();

            if (Values.IsNotNull())
            {
                result = Values.ToDalnoVikValues(evMapper, inputs);
            }

            switch (ParameterSetName)
            {
                case Strings.ParameterSets.WithCatalogGuid:
                    // Dictionary.Add throws if the mapped Values already hold this key, so the
                    // cmdlet fails here before any server call.
                    result.Add(Strings.DalnoVik.CatalogGuid, CatalogGuid);
                    break;
                case Strings.ParameterSets.WithCatalogCode:
                    result.Add(Strings.DalnoVik.CatalogCode, CatalogCode);
                    break;
                default:
                    // Reached only for a set name other than the two catalog sets; no request is
                    // created.
                    throw new RuntimeException($"Invalid parameter set option: {ParameterSetName}");
            }

            return result;
        }
    }
}
