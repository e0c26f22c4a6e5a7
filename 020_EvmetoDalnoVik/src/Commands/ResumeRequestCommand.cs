/*
 * Resumes one or more requests. It maps the optional Values hashtable once against the provider's
 * resume inputs, using the user date format. It then calls ResumeRequest for each request number
 * with that same dictionary and writes each number out after its call returns.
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
    /// Registered as Resume-DalnoVikRequest. It writes each request number back out after the
    /// server call for it succeeds, so the output can be piped to other commands.
    /// </summary>
    [Cmdlet(VerbsLifecycle.Resume, "DalnoVikRequest")]
    [OutputType(typeof(string))]
    public class ResumeRequestCommand : DalnoVikCommandBase
    {
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [Alias("Request Number")]
        [ValidateNotNull]
        public string[] RequestNumber { get; set; }

        /// <summary>
        /// Optional; without it every request is resumed with an empty value dictionary.
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            var svc = new DalnoVikService(ServiceConfig);
            var provider = new DalnoVikProvider(svc);
            IList<InputInfo> infos = provider.ResumeRequestInputs;
            var evMapper = new DalnoVikInputValueMapperIm(svc.Config.UserDateTimeFormat);
            // Mapped once before the loop, so every number in one call gets identical values; a
            // mapping error stops the cmdlet before any request is resumed.
            Dictionary<string, object> paramValues = ToDalnoVikValues(evMapper, infos);

            foreach (string requestNumber in RequestNumber)
            {
                // An exception here ends the loop, leaving the earlier numbers already resumed and
                // written out while the rest are untouched.
                svc.ResumeRequest(requestNumber, paramValues);
                WriteObject(requestNumber);
            }
        }

        private Dictionary<string, object> ToDalnoVikValues(DalnoVikInputValueMapperIm evMapper, IList<InputInfo> inputs)
        {
            return Values.IsNotNull() ? Values.ToDalnoVikValues(evMapper, inputs) : new Dictionary<string, object>();
        }
    }
}
