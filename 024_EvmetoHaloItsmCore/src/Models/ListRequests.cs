using System;
using Flurl;
using Evmeto.HaloItsm.Core.Internal;

namespace Evmeto.HaloItsm.Core.Models
{
    /// <summary>
    /// Agents can be filtered by team and department; disabled agents are left out unless asked for.
    /// </summary>
    [Serializable]
    public sealed class ListAgentsRequest : ResourcesRequestBase
    {
        [QueryParam("team_id", NullValueHandling.Remove)]
        public int? TeamId { get; set; }

        [QueryParam("department_id", NullValueHandling.Remove)]
        public int? DepartmentId { get; set; }

        [QueryParam("includedisabled", NullValueHandling.Remove)]
        public bool IncludeDisabled { get; set; }
    }

    /// <summary>
    /// Assets can be filtered by client, site, ticket and user name.
    /// </summary>
    [Serializable]
    public sealed class ListAssetsRequest : ResourcesRequestBase
    {
        [QueryParam("client_id", NullValueHandling.Remove)]
        public int? ClientId { get; set; }

        [QueryParam("site_id", NullValueHandling.Remove)]
        public int? SiteId { get; set; }

        [QueryParam("ticket_id", NullValueHandling.Remove)]
        public int? TicketId { get; set; }

        [QueryParam("username", NullValueHandling.Remove)]
        public string Username { get; set; }
    }

    /// <summary>
    /// Clients can be filtered by top level.
    /// </summary>
    [Serializable]
    public sealed class ListClientsRequest : ResourcesRequestBase
    {
        [QueryParam("toplevel_id", NullValueHandling.Remove)]
        public int? TopLevelId { get; set; }
    }

    /// <summary>
    /// Items can be filtered by supplier.
    /// </summary>
    [Serializable]
    public sealed class ItemRequest : ResourcesRequestBase
    {
        [QueryParam("supplier_id", NullValueHandling.Remove)]
        public int? SupplierId { get; set; }
    }
}
