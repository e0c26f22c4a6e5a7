/*
 * Fetches ServiceDeskPlus request tasks through the domain service that the base command supplies,
 * and the bound parameter set picks the lookup. The InputObject and RequestId sets run one paged,
 * filtered and sorted search, using the SearchInfo that GetSearchInfo builds from the shared
 * paging parameters. The TaskId set instead fetches each listed task by id under a single
 * RequestId and takes no paging parameters. Every branch writes its results to the pipeline one
 * item at a time.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.Get, "ServiceDeskPlusRequestTask", DefaultParameterSetName = "InputObject")]
    [OutputType(typeof(PSObject))]
    public sealed class GetServiceDeskPlusRequestTaskCommand : ServiceDeskPlusCommand
    {
        /// <summary>
        /// Serves as both the default and the upper bound of the Limit range, so a search asks for
        /// between 1 and 100 tasks.
        /// </summary>
        public const int DefaultLimit = 100;

        /// <summary>
        /// <para type="description">Retrieve results in ascending order.</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject")]
        [Parameter(ParameterSetName = "RequestId")]
        public SwitchParameter Ascending { get; set; }

        /// <summary>
        /// <para type="description">Filters to return a subset of request tasks.</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject")]
        [Parameter(ParameterSetName = "RequestId")]
        [ValidateNotNull]
        [Alias("Filter")]
        public PSObject[] Filters { get; set; } = Array.Empty<PSObject>();

        /// <summary>
        /// <para type="description">Request to retrieve task for.</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject", Mandatory = true, Position = 1, ValueFromPipeline = true)]
        [ValidateNotNull]
        public PSObject InputObject { get; set; }

        /// <summary>
        /// <para type="description">Maximum number of tasks to retrieve.</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject")]
        [Parameter(ParameterSetName = "RequestId")]
        [ValidateRange(1, DefaultLimit)]
        public int Limit { get; set; } = DefaultLimit;

        /// <summary>
        /// <para type="description">Starting point within the results to retrieve.</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject")]
        [Parameter(ParameterSetName = "RequestId")]
        public int Offset { get; set; }

        /// <summary>
        /// <para type="description">Attribute by which to sort.</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject")]
        [Parameter(ParameterSetName = "RequestId")]
        [ValidateNotNullOrEmpty]
        public string OrderBy { get; set; }

        /// <summary>
        /// <para type="description">Id of the request to retrieve tasks for.</para>
        /// </summary>
        [Parameter(ParameterSetName = "RequestId", Mandatory = true, ValueFromPipeline = false)]
        [Parameter(ParameterSetName = "TaskId", Mandatory = true, ValueFromPipeline = false)]
        [ValidateNotNullOrEmpty]
        public string RequestId { get; set; }

        /// <summary>
        /// <para type="description">Unique identifier of a specific task to retrieve.</para>
        /// </summary>
        [Parameter(ParameterSetName = "TaskId", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] TaskId { get; set; }

        /// <summary>
        /// The base command calls this with its domain service; the parameter set that PowerShell
        /// bound is the only thing deciding which branch runs.
        /// </summary>
        private protected override void ExecuteCommand(IDomainService domainService)
        {

            switch (ParameterSetName)
            {
                case "RequestId":
                    {
                        // Lists the tasks of one request by id, with GetSearchInfo applying
                        // offset, limit, filters and sort order.
                        var requestTasks = domainService.GetRequestTasks(RequestId, GetSearchInfo());

                        // Passing true enumerates the collection and writes each task as a
                        // separate pipeline object rather than one array.
                        WriteObject(requestTasks, true);
                        break;
                    }
                case "TaskId":
                    {
                        // Select is deferred, so GetRequestTask runs for each id only as
                        // WriteObject enumerates. Ids "5" and "9" make two calls in that order,
                        // and a failure on "9" happens after task 5 has already been written.
                        var requestTasks = TaskId.Select(x => domainService.GetRequestTask(RequestId, x));

                        WriteObject(requestTasks, true);
                        break;
                    }
                // Handles the InputObject set, the declared default. The request object itself
                // goes to the domain service in place of an id.
                default:
                    {
                        var requestTasks = domainService.GetRequestTasks(InputObject, GetSearchInfo());

                        WriteObject(requestTasks, true);
                        break;
                    }
            }
        }

        /// <summary>
        /// Gathers Filters, Offset, Limit, OrderBy and the Ascending switch into one SearchInfo.
        /// With nothing supplied it carries Offset 0, Limit 100, a null OrderBy and an unset
        /// Ascending.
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
