/*
 * Fetches worklogs recorded directly against a ServiceDeskPlus request, and the bound parameter
 * set picks the lookup. The InputObject and RequestId sets list a request's worklogs through a
 * search built by GetSearchInfo from the filter, paging and sort parameters. The WorklogId set
 * fetches each named worklog under one RequestId and uses no paging. Results are written to the
 * pipeline as separate objects.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.Get, "ServiceDeskPlusRequestWorklog", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public sealed class GetServiceDeskPlusRequestWorklogCommand : ServiceDeskPlusCommand
    {
        /// <summary>
        /// Gives the default page size and the largest Limit that validation accepts, so a single
        /// search returns at most 100 worklogs.
        /// </summary>
        public const int DefaultLimit = 100;

        /// <summary>
        /// <para type="description">Retrieve results in ascending order.</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject")]
        [Parameter(ParameterSetName = "RequestId")]
        public SwitchParameter Ascending { get; set; }

        /// <summary>
        /// <para type="description">Filters to return a subset of request worklogs.</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject")]
        [Parameter(ParameterSetName = "RequestId")]
        [ValidateNotNull]
        [Alias("Filter")]
        public PSObject[] Filters { get; set; } = Array.Empty<PSObject>();

        /// <summary>
        /// The request object, taken from the pipeline or the first position. Only the default
        /// branch reads it.
        /// </summary>
        [Parameter(ParameterSetName = "InputObject", Mandatory = true, Position = 1, ValueFromPipeline = true)]
        [ValidateNotNull]
        public PSObject InputObject { get; set; }

        /// <summary>
        /// <para type="description">Maximum number of worklogs to retrieve.</para>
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
        /// <para type="description">Id of the request to retrieve worklogs for.</para>
        /// </summary>
        [Parameter(ParameterSetName = "RequestId", Mandatory = true, ValueFromPipeline = false)]
        [Parameter(ParameterSetName = "WorklogId", Mandatory = true, ValueFromPipeline = false)]
        [ValidateNotNullOrEmpty]
        public string RequestId { get; set; }

        /// <summary>
        /// <para type="description">Unique identifier of the request worklog to retrieve.</para>
        /// </summary>
        [Parameter(ParameterSetName = "WorklogId", Mandatory = true, ValueFromPipeline = true)]
        public string[] WorklogId { get; set; }

        /// <summary>
        /// The base command calls this with its domain service, and the branch follows the bound
        /// parameter set.
        /// </summary>
        private protected override void ExecuteCommand(IDomainService domainService)
        {
            switch (ParameterSetName)
            {
                case "WorklogId":
                    {
                        // Deferred: GetRequestWorklog runs once per worklog id, all under the same
                        // RequestId, and only as WriteObject enumerates. Earlier worklogs are
                        // therefore already written if a later id fails.
                        var requestWorklogs = WorklogId.Select(x => domainService.GetRequestWorklog(RequestId, x));

                        WriteObject(requestWorklogs, true);
                        break;
                    }
                case "RequestId":
                    {
                        // Lists all worklogs of the request with the given id, with GetSearchInfo
                        // supplying offset, limit, filters and order.
                        var requestWorklogs = domainService.GetRequestWorklogs(RequestId, GetSearchInfo());

                        WriteObject(requestWorklogs, true);
                        break;
                    }
                // Covers the InputObject set: the request object goes to the domain service
                // instead of a request id.
                default:
                    {
                        var requestWorklogs = domainService.GetRequestWorklogs(InputObject, GetSearchInfo());
                        
                        // Passing true streams each worklog as a separate pipeline object.
                        WriteObject(requestWorklogs, true);
                        break;
                    }
            }
        }

        /// <summary>
        /// Builds a new SearchInfo from Filters, Offset, Limit, OrderBy and Ascending. With no
        /// arguments this is Offset 0 and Limit 100, unsorted by any named attribute.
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
