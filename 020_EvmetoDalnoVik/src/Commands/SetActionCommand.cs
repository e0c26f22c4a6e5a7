/*
 * Implements Set-DalnoVikAction, which applies one set of field updates to each given action ID
 * and then writes that ID back to the pipeline. Values are mapped once per ProcessRecord against
 * the provider's set-action inputs with the update-action mapper and the service's date-time
 * format.
 */
using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Extensions;
using Evmeto.IntegrationLibrary.DalnoVik.Service;

using Evmeto.IntegrationModule.Common.Extensions;

using System;
using System.Collections;
using System.Management.Automation;

namespace Evmeto.DalnoVik.Commands
{
    [OutputType(typeof(long))]
    [Cmdlet(VerbsCommon.Set, "DalnoVikAction")]
    public class SetActionCommand : DalnoVikCommandBase
    {
        /// <summary>
        /// This command declares no parameter set names, so both parameters belong to every set.
        /// </summary>
        [Alias("Action ID")]
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        public long[] ActionId { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            var service = new DalnoVikService(ServiceConfig);
            var provider = new DalnoVikProvider(service);

            var actionInputs = provider.SetActionInputs;

            var evMapper = new DalnoVikInputValueMapperUpdateAction(service.Config.UserDateTimeFormat);

            // Mapped once before the loop; the same dictionary is sent with every UpdateAction
            // call in this invocation.
            var setActionValues = Values.ToDalnoVikValues(evMapper, actionInputs);

            foreach (var actionId in ActionId)
            {
                service.UpdateAction(actionId, setActionValues);

                // Written only after UpdateAction returns, so an exception for one ID means
                // neither that ID nor any later ones are output.
                WriteObject(actionId);
            }
        }
    }
}
