using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using EnsureThat;

using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;
using Evmeto.IntegrationModule.Common.Extensions;
using System;

namespace Evmeto.ServiceDeskPlus.Commands
{
    /// <summary>
    /// <para type="synopsis">
    /// Creates a new worklog entry for a request task.
    /// </para>
    /// <para type="description">
    /// This commandlet creates a new worklog entry for a specific task within the specified request in ServiceDesk Plus.
    /// </para>
    /// </summary>
    /// <source>Evmeto.ServiceDeskPlus</source>
    /// <example>
    /// Create worklog for a task.
    /// <code>New-ServiceDeskPlusRequestTaskWorklog -RequestId 5009 -TaskId 7001 -Values @{"end_time_MM": 11; "users_time": "AdministrativeTasks"}</code>
    /// </example>
    
    [Cmdlet(VerbsCommon.New, "ServiceDeskPlusRequestTaskWorklog", DefaultParameterSetName = "InputObject")]
    [OutputType(typeof(PSObject))]    
    public sealed class NewServiceDeskPlusRequestTaskWorklogCommand : ServiceDeskPlusCommand
    {        
        /// <summary>
        /// <para type="description">Input object from pipeline for which a worklog will be created.</para>
        /// </summary>
        [Parameter(
            ParameterSetName = "InputObject",
            Mandatory = true,
            Position = 1,
            ValueFromPipeline = true)]
        [ValidateNotNull]        
        public PSObject[] InputObject { get; set; }

        /// <summary>
        /// <para type="description">
        /// Id of the request containing the task for which worklog has to be created. If InputObject parameter specified, this parameter will be overridden.
        /// </para>
        /// </summary>     
        [Parameter(ParameterSetName = "TaskId", Mandatory = true)]
        [ValidateNotNullOrEmpty]        
        public string RequestId { get; set; }

        /// <summary>
        /// <para type="description">
        /// Id of the task of the request. If InputObject parameter specified, this parameter will be overridden.
        /// </para>
        /// </summary>        
        [Parameter(ParameterSetName = "TaskId", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string TaskId { get; set; }

        /// <summary>
        /// <para type="description">
        /// List of attributes using which the worklog needs to be created
        /// </para>
        /// </summary>        
        [Parameter(ParameterSetName = "InputObject", Mandatory = true)]        
        [Parameter(ParameterSetName = "TaskId", Mandatory = true)]
        [ValidateNotNull]        
        public Hashtable Values { get; set; }

        /// <summary>
        /// One worklog per input, all sharing the same attribute values.
        /// </summary>
        private protected override void ExecuteCommand(IDomainService domainService)
        {
            // Keys are compared case-insensitively, so "End_Time_MM" and "end_time_MM" map to one
            // entry; keys differing only in case collide.
            var input = this.Values.ToDictionary<string, object>(StringComparer.OrdinalIgnoreCase);            
            if (ParameterSetName == "TaskId")
            {
                // The explicit request and task IDs are used only in the TaskId set.
                var present = domainService.CreateRequestTaskWorklog(RequestId,TaskId,input);
                WriteObject(present, enumerateCollection: true);
            }
            else
            {
                // The query is lazy; each worklog is created only as WriteObject enumerates it, so
                // a failure stops the remaining items.
                var assets = from x in InputObject select domainService.CreateRequestTaskWorklog(x,input);
                WriteObject(assets, enumerateCollection: true);
            }
        }
    }
}
