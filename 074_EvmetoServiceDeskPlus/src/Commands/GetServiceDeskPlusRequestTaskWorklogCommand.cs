/*
 * Fetches worklogs recorded against a ServiceDeskPlus request task, and the bound parameter set
 * picks the lookup. The InputObject and TaskId sets list a task's worklogs through a paged,
 * filtered and sorted search that GetSearchInfo builds. The WorklogId set fetches each named
 * worklog directly and takes no paging parameters. Both id-based sets need RequestId and TaskId
 * together, because a task worklog is addressed through its request and its task. All results are
 * streamed to the pipeline item by item.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.Get, "ServiceDeskPlusRequestTaskWorklog", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public sealed class GetServiceDeskPlusRequestTaskWorklogCommand : ServiceDeskPlusCommand
    {
        /// <summary>
        /// Serves as both the default and the ceiling of the Limit range: a search returns at most
        /// 100 worklogs per call, and Offset moves through larger sets.
        /// </summary>
        public const int DefaultLimit = 100;

        /// <summary>
        /// <para type="description">Retrieve results in ascending order.</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject")]
        [Parameter(ParameterSetName = "TaskId")]
        public SwitchParameter Ascending { get; set; }

        /// <summary>
        /// <para type="description">Filters to return a subset of request worklogs.</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject")]
        [Parameter(ParameterSetName = "TaskId")]
        [ValidateNotNull]
        [Alias("Filter")]
        public PSObject[] Filters { get; set; } = Array.Empty<PSObject>();

        /// <summary>
        /// <para type="description">Request task to retrieve worklogs for.</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject", Mandatory = true, Position = 1, ValueFromPipeline = true)]
        [ValidateNotNull]
        public PSObject InputObject { get; set; }

        /// <summary>
        /// <para type="description">Maximum number of worklogs to retrieve.</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject")]
        [Parameter(ParameterSetName = "TaskId")]
        [ValidateRange(1, DefaultLimit)]
        public int Limit { get; set; } = DefaultLimit;

        /// <summary>
        /// <para type="description">Starting point within the results to retrieve.</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject")]
        [Parameter(ParameterSetName = "TaskId")]
        public int Offset { get; set; }

        /// <summary>
        /// <para type="description">Attribute by which to sort.</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject")]
        [Parameter(ParameterSetName = "TaskId")]
        [ValidateNotNullOrEmpty]
        public string OrderBy { get; set; }


        /// <summary>
        /// <para type="description">Id of the request.</para>
        /// </summary>
        [Parameter(ParameterSetName = "TaskId", Mandatory = true, ValueFromPipeline = false)]
        [Parameter(ParameterSetName = "WorklogId", Mandatory = true, ValueFromPipeline = false)]
        [ValidateNotNullOrEmpty]
        public string RequestId { get; set; }

        /// <summary>
        /// <para type="description">Id of the request task.</para>
        /// </summary>
        [Parameter(ParameterSetName = "TaskId", Mandatory = true, ValueFromPipeline = false)]
        [Parameter(ParameterSetName = "WorklogId", Mandatory = true, ValueFromPipeline = false)]
        [ValidateNotNullOrEmpty]
        public string TaskId { get; set; }

        /// <summary>
        /// <para type="description">Unique identifier of the worklog.</para>
        /// </summary>
        [Parameter(ParameterSetName = "WorklogId", Mandatory = true, ValueFromPipeline = true)]
        public string[] WorklogId { get; set; }

        /// <summary>
        /// The base command calls this with the domain service, and ParameterSetName alone selects
        /// the branch.
        /// </summary>
        private protected override void ExecuteCommand(IDomainService domainService)
        {
            switch (ParameterSetName)
            {
                case "TaskId":

                    {
                        // Lists the worklogs of one task, which is identified by both its request
                        // id and task id, with the paging and sort settings applied.
                        var requestTaskWorklogs = domainService.GetRequestTaskWorklogs(RequestId, TaskId, GetSearchInfo());

                        // With true, WriteObject enumerates the result and emits each worklog
                        // separately.
                        WriteObject(requestTaskWorklogs, true);
                        break;
                    }
                case "WorklogId":
                    {
                        // The deferred Select makes one GetRequestTaskWorklog call per worklog id,
                        // with the same RequestId and TaskId each time. The calls happen only
                        // while WriteObject enumerates, so worklogs fetched before a failing id
                        // have already been written.
                        var requestTaskWorklogs = WorklogId.Select(x => domainService.GetRequestTaskWorklog(RequestId, TaskId, x));

                        WriteObject(requestTaskWorklogs, true);
                        break;
                    }
                // Reached for any set other than TaskId and WorklogId, which in practice is the
                // InputObject set. The task object is passed whole in place of the two ids.
                default:
                    {
                        var requestTaskWorklogs = domainService.GetRequestTaskWorklogs(InputObject, GetSearchInfo());

                        WriteObject(requestTaskWorklogs, true);
                        break;
                    }
            }
        }

        /// <summary>
        /// Copies the filter, offset, limit, sort attribute and Ascending switch into a fresh
        /// SearchInfo for each call. Defaults are Offset 0 and Limit 100, with no sort attribute.
        /// </summary>
        private SearchInfo GetSearchInfo()
        {
            var searchInfo = new SearchInfo(Filters)
            {
                Offset = Offset,
                Limit = Limit,
                OrderBy = OrderBy,
                IsAscending = Ascending
            };

            return searchInfo;
        }
    }
}
