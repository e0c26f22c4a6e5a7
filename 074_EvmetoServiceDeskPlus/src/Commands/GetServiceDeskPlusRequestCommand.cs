using System.Linq;
using System.Management.Automation;
using EnsureThat;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Commands
{
    /// <summary>
    /// <para type="synopsis">
    /// Retrieve the list of requests in ManageEngine ServiceDesk Plus.
    /// </para>
    /// <para type="description">
    /// This commandlet retrieves requests from ManageEngine ServiceDesk Plus using filters specified in a JSON file.
    /// </para>
    /// </summary>
    /// <source>Evmeto.ServiceDeskPlus</source>
    /// <example>
    /// Getting all the request which are open.
    /// <code>Get-ServiceDeskPlusRequest -Filters [{"condition": "is","field": "status.name","values": ["Open"]}]</code>
    /// </example>
    /// <example>
    /// Getting request with Id 5009
    /// <code>Get-ServiceDeskPlusRequest -RequestId 5009</code>
    /// </example>
    /// <example>
    /// Get all request limit matching to 50.
    /// <code>Get-ServiceDeskPlusRequest -Limit 50</code>
    /// </example>
    [Cmdlet(VerbsCommon.Get, "ServiceDeskPlusRequest", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public sealed class GetServiceDeskPlusRequestCommand : ServiceDeskPlusCommand
    {
        /// <summary>
        /// Also the largest value Limit accepts.
        /// </summary>
        public const int DefaultLimit = 100;

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        public SwitchParameter Ascending { get; set; }

        /// <summary>
        /// <para type="description">Filters for the request, specified as PSObjsct in JSON format.</para>
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [ValidateNotNull]
        [Alias("Filter")]
        public PSObject[] Filters { get; set; } = new PSObject[0];

        /// <summary>
        /// <para type="description">Deals with the starting indices of response.
        /// </para>
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        public int Offset { get; set; }

        /// <summary>
        /// <para type="description">Sorting field for the response.</para>
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string OrderBy { get; set; }

        /// <summary>
        /// <para type="description">Limits the number of results in the response.(MAX VALUE 100)
        /// </para>
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [ValidateRange(1, 100)]
        public int Limit { get; set; } = DefaultLimit;

        /// <summary>
        /// <para type="description">Gets the requested request directly by its ID.</para>
        /// </summary>
        [Parameter(ParameterSetName = "RequestId", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] RequestId { get; set; }

        /// <summary>
        /// ID lookups skip nulls; the Default set runs one paged search.
        /// </summary>
        private protected override void ExecuteCommand(IDomainService domainService)
        {
            if (ParameterSetName == "RequestId")
            {
                // Each ID is fetched in turn as the output is enumerated.
                var retVal = from x in RequestId.Select(domainService.GetRequestById) where x != null select x;
                WriteObject(retVal, enumerateCollection: true);
            }
            else
            {
                // With no Filters, an empty array is passed, not null, since the property defaults
                // to one and rejects null.
                var searchInfo = new SearchInfo(Filters)
                {
                    Offset = this.Offset,
                    Limit = this.Limit,
                    OrderBy = this.OrderBy,
                    IsAscending = this.Ascending
                };

                var request = domainService.GetRequests(searchInfo);
                WriteObject(request, enumerateCollection: true);
            }
        }
    }
}
