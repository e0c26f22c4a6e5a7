/*
 * Creates one ServiceDeskPlus request from a hashtable of field values and can add a template
 * name. It then writes the created item returned by the domain service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Interfaces;

namespace Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.New, "ServiceDeskPlusRequest")]
    [OutputType(typeof(PSObject))]
    public sealed class NewServiceDeskPlusRequestCommand : ServiceDeskPlusCommand
    {
        /// <summary>
        /// <para type="description">Input data to the endpoint as a hashtable.</para>
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string Template
        {
            get;
            set;
        }

        private protected override void ExecuteCommand(IDomainService domainService)
        {
            // Values is converted with StringComparer.OrdinalIgnoreCase passed as the key
            // comparer.
            IDictionary<string, object> values = Values.ToDictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            // The parameter validation already rejects an empty Template, so this check only skips
            // the step when no Template was supplied.
            if (Template.IsNotNullOrEmpty())
            {
                // The indexer assignment replaces any existing Template entry from Values rather
                // than failing as Add would, so the parameter takes precedence.
                values["Template"] = Template;
            }

            var item = domainService.CreateRequest(values);

            WriteObject(item);
        }
    }
}
