/*
 * Adds a worklog to one or more ServiceDeskPlus requests, which are given either as request
 * objects or as request ids. Every worklog is built from the same Values data. Values is turned
 * into a dictionary once, and then CreateRequestWorklog is called for each target. Each created
 * worklog is written to the pipeline as soon as it is made.
 */
using System;
using System.Collections;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Interfaces;

namespace Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.New, "ServiceDeskPlusRequestWorklog", DefaultParameterSetName = "InputObject")]
    [OutputType(typeof(PSObject))]
    public sealed class NewServiceDeskPlusRequestWorklogCommand : ServiceDeskPlusCommand
    {
        /// <summary>
        /// <para type="description">Request to create a worklog(s) for.</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject", Mandatory = true, Position = 1, ValueFromPipeline = true)]
        [ValidateNotNull]
        public PSObject[] InputObject { get; set; }

        /// <summary>
        /// <para type="description">Request to create a worklog(s) for.</para>
        /// </summary>
        [Parameter(ParameterSetName = "RequestId", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] RequestId { get; set; }
        
        /// <summary>
        /// <para type="description">Input data to the endpoint as a hashtable.</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject", Mandatory = true)]
        [Parameter(ParameterSetName = "RequestId", Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        private protected override void ExecuteCommand(IDomainService domainService)
        {
            // Converts once with an ordinal case-insensitive key comparer, and each
            // CreateRequestWorklog call receives this same dictionary instance.
            var values = Values.ToDictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            switch (ParameterSetName)
            {
                case "RequestId":
                    {
                        // Select is deferred, so worklogs are created one id at a time as
                        // WriteObject enumerates. For ids "4" and "7", request 4's worklog is
                        // created and written before request 7 is tried.
                        var items = RequestId.Select(x => domainService.CreateRequestWorklog(x, values));

                        WriteObject(items, true);
                        break;
                    }
                default:
                    {
                        // Covers the InputObject set: each request object gets a worklog built
                        // from the same shared values.
                        var items = InputObject.Select(x => domainService.CreateRequestWorklog(x, values));

                        WriteObject(items, true);
                        break;
                    }
            }
        }
    }
}
