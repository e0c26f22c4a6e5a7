using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using EnsureThat;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Core;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// Represents a list of filters applied to a search command
    /// </summary>
    internal sealed class SearchInfo
    {
        /// <summary>
        /// Gets or sets the limit.
        /// </summary>
        /// <value>The limit.</value>
        public int Limit { get; set; } = 100;

        public SearchInfo(IEnumerable<PSObject> filters)
        {
            // Each PowerShell object is converted immediately by SearchCriteria; the list is
            // materialised so later changes to the source do not affect it.
            Criteria = filters.Select(x => new SearchCriteria(x)).ToList();
        }

        public SearchInfo(IEnumerable<SearchCriteria> criteria)
        {
            Criteria = new List<SearchCriteria>(criteria);
        }

        public SearchInfo(params SearchCriteria[] searchCriteria)
        {
            Criteria = new List<SearchCriteria>(searchCriteria);
        }

        public SearchInfo()
        {
            Criteria = new List<SearchCriteria>();
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is ascending.
        /// </summary>
        /// <value><c>true</c> if this instance is ascending; otherwise, <c>false</c>.</value>
        public bool IsAscending { get; set; }

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        /// <value>The offset.</value>
        public int Offset { get; set; }

        /// <summary>
        /// Gets or sets the name of the order by.
        /// </summary>
        /// <value>The name of the order by.</value>
        public string? OrderBy { get; set; }

        /// <summary>
        /// Adds the filters.
        /// </summary>
        /// <param name="filters">The filters.</param>
        public void AddFilters(IEnumerable<PSObject> filters)
        {
            // Deferred until AddRange enumerates it, so conversion happens here and any failure
            // surfaces during this call.
            var entries = filters.Select(x => new SearchCriteria(x));

            Criteria.AddRange(entries);
        }

        /// <summary>
        /// Gets the filters.
        /// </summary>
        /// <value>The filters.</value>
        public IList<SearchCriteria> Criteria { get; }
    }
}
