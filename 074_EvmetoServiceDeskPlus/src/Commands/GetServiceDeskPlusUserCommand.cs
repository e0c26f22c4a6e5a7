using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Commands
{
    /// <summary>
    /// "Default" lists users with paging and filters, and "UserId" looks up specific users. Paging
    /// parameters belong only to "Default", so they cannot be combined with UserId.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "ServiceDeskPlusUser", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public sealed class GetServiceDeskPlusUserCommand : ServiceDeskPlusCommand
    {
        /// <summary>
        /// Also the upper bound of the Limit range.
        /// </summary>
        public const int DefaultLimit = 100;

        /// <summary>
        /// <para type="description">Retrieve results in ascending order.</para>
        /// </summary>
        [Parameter(ParameterSetName = "Default")]
        public SwitchParameter Ascending { get; set; }

        /// <summary>
        /// <para type="description">Filters to return a subset of users.</para>
        /// </summary>
        [Parameter(ParameterSetName = "Default")]
        [ValidateNotNull]
        [Alias("Filter")]
        public PSObject[] Filters { get; set; } = Array.Empty<PSObject>();

        /// <summary>
        /// <para type="description">Maximum number of users to retrieve.</para>
        /// </summary>
        [Parameter(ParameterSetName = "Default")]
        [ValidateRange(1, DefaultLimit)]
        public int Limit { get; set; } = DefaultLimit;

        /// <summary>
        /// <para type="description">Starting point within the results to retrieve.</para>
        /// </summary>
        [Parameter(ParameterSetName = "Default")]
        public int Offset { get; set; }

        /// <summary>
        /// <para type="description">Attribute by which to sort.</para>
        /// </summary>
        [Parameter(ParameterSetName = "Default")]
        [ValidateNotNullOrEmpty]
        public string OrderBy { get; set; }

        /// <summary>
        /// <para type="description">Unique identifier of the user to retrieve.</para>
        /// </summary>
        [Parameter(ParameterSetName = "UserId", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] UserId { get; set; }

        /// <summary>
        /// WriteObject enumerates the result, so each user lookup runs while output is written.
        /// </summary>
        private protected override void ExecuteCommand(IDomainService domainService)
        {
            var users = GetUsers(domainService);

            WriteObject(users, true);
        }

        /// <summary>
        /// With defaults this is offset 0, limit 100, no sort attribute and descending order.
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

        /// <summary>
        /// Ids whose lookup returns null are dropped silently, so the output can hold fewer users
        /// than ids given, and no error is written for them.
        /// </summary>
        private IEnumerable<object> GetUsers(IDomainService domainService)
        {
            if (ParameterSetName == "UserId")
            {
                return UserId.Select(userId => domainService.GetUserById(userId)).Where(by => by != null);
            }

            var searchInfo = GetSearchInfo();

            return domainService.GetUsers(searchInfo);
        }
    }
}
