using System;
using System.Collections.Generic;
using System.Linq;
using Flurl;
using Evmeto.HaloItsm.Core.Internal;

namespace Evmeto.HaloItsm.Core.Models
{
    /// <summary>
    /// Every nullable property is tagged NullValueHandling.Remove, so a null value leaves its
    /// parameter out of the query string and the server default applies.
    /// </summary>
    [Serializable]
    public class ResourcesRequestBase
    {
        /// <summary>
        /// Order the results descending.
        /// </summary>
        [QueryParam("orderdesc", NullValueHandling.Remove)]
        public bool? Descending { get; set; }

        /// <summary>
        /// Include active items
        /// </summary>
        [QueryParam("includeactive", NullValueHandling.Remove)]
        public bool? IncludeActive { get; set; }

        /// <summary>
        /// Include inactive items
        /// </summary>
        [QueryParam("includeinactive", NullValueHandling.Remove)]
        public bool? IncludeInactive { get; set; }

        /// <summary>
        /// The maximum number of items to return
        /// </summary>
        [QueryParam("count", NullValueHandling.Remove)]
        public int? Limit { get; set; }

        /// <summary>
        /// The property to use to order results, e.g. "id"
        /// </summary>
        [QueryParam("order", NullValueHandling.Remove)]
        public string OrderBy { get; set; }

        /// <summary>
        /// The index of the page to use. Use with Size and Paginate.
        /// </summary>
        [QueryParam("page_no", NullValueHandling.Remove)]
        public int? PageNum { get; set; }
        
        /// <summary>
        /// The size of each page to use. Use with PageNum and Paginate.
        /// </summary>
        [QueryParam("page_size", NullValueHandling.Remove)]
        public int? PageSize { get; set; }
        
        /// <summary>
        /// Paginate the results. Use with PageNum and PageSize.
        /// </summary>
        [QueryParam("pageinate", NullValueHandling.Remove)]
        public bool? Paginate { get; set; }

        /// <summary>
        /// The search string to filter results by.
        /// </summary>
        [QueryParam("search", NullValueHandling.Remove)] 
        public string Search { get; set; }
    }


    /// <summary>
    /// Sites can be filtered by client or top level; either filter may be left null so it is left
    /// out of the query.
    /// </summary>
    [Serializable]
    public sealed class ListSitesRequest : ResourcesRequestBase
    {
        /// <summary>
        /// Client ID to retrieve sites for
        /// </summary>
        [QueryParam("client_id", NullValueHandling.Remove)]
        public int? ClientId { get; set; }

        /// <summary>
        /// Top level ID to retrieve sites for
        /// </summary>
        [QueryParam("toplevel_id", NullValueHandling.Remove)]
        public int? TopLevelId { get; set; }
    }

    /// <summary>
    /// Suppliers can be filtered only by top level, on top of the shared paging, ordering and
    /// search options.
    /// </summary>
    [Serializable]
    public sealed class ListSuppliersRequest : ResourcesRequestBase
    {
        /// <summary>
        /// Top level ID to retrieve suppliers for
        /// </summary>
        [QueryParam("toplevel_id", NullValueHandling.Remove)]
        public int? TopLevelId { get; set; }
    }

    /// <summary>
    /// IncludeDisabled is a non-nullable bool, so the Remove rule never drops it and
    /// "includedisabled" is sent on every request, as false when unset.
    /// </summary>
    [Serializable]
    public sealed class ListTeamsRequest : ResourcesRequestBase
    {
        /// <summary>
        /// Department ID to retrieve teams for
        /// </summary>
        [QueryParam("department_id", NullValueHandling.Remove)]
        public int? DepartmentId { get; set; }
       
        /// <summary>
        /// Domain to retrieve teams for
        /// </summary>
        [QueryParam("domain", NullValueHandling.Remove)]
        public string Domain { get; set; }

        /// <summary>
        /// Include disabled teams
        /// </summary>
        [QueryParam("includedisabled", NullValueHandling.Remove)]
        public bool IncludeDisabled { get; set; }
    }

    /// <summary>
    /// Each ticket listing is bound to a single ticket type, which fixes both "requesttype" and the
    /// custom fields requested.
    /// </summary>
    [Serializable]
    public sealed class ListTicketsRequest : ResourcesRequestBase
    {
        /// <summary>
        /// The type is held so that TicketTypeId reads its Id when the query is built.
        /// </summary>
        private readonly TicketType _ticketType;

        /// <summary>
        /// Ticket type
        /// </summary>
        public ListTicketsRequest(TicketType ticketType)
        {
            // The ticketType argument is used without a null check, so a null type throws at the
            // next line when Fields is read.
            _ticketType = ticketType;
            // Only custom fields are joined, by Id, into a comma list; for example IDs 12 and 40
            // give "12,40". A type with no custom fields gives an empty string, which is not null
            // and so is still sent.
            CustomFields = string.Join(",", ticketType.Fields.Where(x => x.IsCustom).Select(x => x.Id));
        }

        /// <summary>
        /// Advanced Search 
        /// </summary>
        [QueryParam("advanced_search", NullValueHandling.Remove)]
        public string AdvancedSearch { get; set; }

        /// <summary>
        /// Agent ID to retrieve tickets for
        /// </summary>
        [QueryParam("agent_id", NullValueHandling.Remove)]
        public int? AgentId { get; set; }

        /// <summary>
        /// Client ID to retrieve tickets for
        /// </summary>
        [QueryParam("client_id", NullValueHandling.Remove)]
        public int? ClientId { get; set; }

        /// <summary>
        /// ITIL ticket type ID
        /// </summary>
        [QueryParam("itil_requesttype_id", NullValueHandling.Remove)]
        public int? ItilTicketTypeId { get; set; }

        /// <summary>
        /// Status ID
        /// </summary>
        [QueryParam("status_id", NullValueHandling.Remove)]
        public int? StatusId { get; set; }

        /// <summary>
        /// Ticket Type 
        /// </summary>
        [QueryParam("requesttype", NullValueHandling.Remove)]
        public int TicketTypeId => _ticketType.Id;

        /// <summary>
        /// Custom Fields
        /// </summary>
        [QueryParam("include_custom_fields", NullValueHandling.Remove)]
        public string CustomFields { get; }

        /// <summary>
        /// Only Incidents that are open or closed
        /// </summary>
        [QueryParam("only_open", NullValueHandling.Remove)]
        public bool? OnlyOpen { get; set; }
        /// <summary>
        /// OnlyOpen and OnlyClosed are separate flags, and either one can be left null to drop it
        /// from the query.
        /// </summary>
        [QueryParam("only_closed", NullValueHandling.Remove)]
        public bool? OnlyClosed { get; set; }

        /// <summary>
        /// User ID to retrieve tickets for
        /// </summary>
        [QueryParam("user_id", NullValueHandling.Remove)]
        public int? UserId { get; set; }

        /// <summary>
        /// Username to retrieve tickets for
        /// </summary>
        [QueryParam("username", NullValueHandling.Remove)]
        public string Username { get; set; }

        /// <summary>
        /// Site ID to retrieve tickets for
        /// </summary>
        [QueryParam("site_id", NullValueHandling.Remove)]
        public int? SiteId { get; set; }

        /// <summary>
        /// Team ID to retrieve tickets for
        /// </summary>
        [QueryParam("team_id", NullValueHandling.Remove)]
        public int? TeamId { get; set; }

        /// <summary>
        /// Category ID to retrieve tickets for
        /// </summary>
        [QueryParam("category_1", NullValueHandling.Remove)]
        public string CategoryId { get; set; }
        
        /// <summary>
        /// Asset ID to retrieve tickets for
        /// </summary>
        [QueryParam("asset_id", NullValueHandling.Remove)]
        public int? AssetId { get; set; }

        /// <summary>
        /// Is flagged
        /// </summary>
        [QueryParam("flagged", NullValueHandling.Remove)]
        public bool? IsFlagged { get; set; }
    }

    /// <summary>
    /// User listings share the base paging and search options, plus filters for organisation,
    /// client, site, top level and department.
    /// </summary>
    [Serializable]
    public sealed class ListUsersRequest : ResourcesRequestBase
    {
        /// <summary>
        /// Advanced Search
        /// </summary>
        [QueryParam("advanced_search", NullValueHandling.Remove)]
        public string AdvancedSearch { get; set; }

        /// <summary>
        /// Organization ID to retrieve users for
        /// </summary>
        [QueryParam("organisation_id", NullValueHandling.Remove)]
        public int? OrganizationId { get; set; }

        /// <summary>
        /// Client ID to retrieve users for
        /// </summary>
        [QueryParam("client_id", NullValueHandling.Remove)]
        public int? ClientId { get; set; }

        /// <summary>
        /// Site ID to retrieve users for
        /// </summary>
        [QueryParam("site_id", NullValueHandling.Remove)]
        public int? SiteId { get; set; }

        /// <summary>
        /// Top Level ID to retrieve users for
        /// </summary>
        [QueryParam("toplevel_id", NullValueHandling.Remove)]
        public int? TopLevelId { get; set; }

        /// <summary>
        /// Department ID to retrieve users for
        /// </summary>
        [QueryParam("department_id", NullValueHandling.Remove)]
        public int? DepartmentId { get; set; }
    }
}
