/*
 * Retrieves HaloITSM tickets, either by ID or as a filtered list, and writes them to the pipeline
 * as PSObjects. In the "ID" parameter set, each supplied or piped ID is looked up separately. In
 * the "Default" set, the optional parameters are copied into the options of a single list request
 * for the required ticket type. The base class passes in a mapper that lives in a separate
 * AppDomain, and every result is enumerated and written before this call returns and the domain is
 * unloaded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Discovery;
using Evmeto.HaloItsm.Internal;

namespace Evmeto.HaloItsm.Commands
{
    [Cmdlet(
        VerbsCommon.Get,
        "HaloItsmTicket",
        DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public sealed class GetTicketCommand : HaloItsmCommandBase
    {
        [SmartParameter]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public int? AgentId { get; set; }

        [SmartParameter]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public int? AssetId { get; set; }

        [SmartParameter]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public string? CategoryId { get; set; }

        [SmartParameter]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public int? ClientId { get; set; }

        [SmartParameter]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public SwitchParameter Descending { get; set; }

        /// <summary>
        /// Filters may be an empty array but not null when given; when omitted it stays null and no
        /// advanced search is sent.
        /// </summary>
        [ValidateNotNull]
        [AllowEmptyCollection]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [SmartParameter(UseFilterExpression = true)]
        public PSObject[]? Filters { get; set; }

        [SmartParameter]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public SwitchParameter OnlyClosed { get; set; }

        [SmartParameter]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public SwitchParameter OnlyOpen { get; set; }

        [SmartParameter]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public SwitchParameter IsFlagged { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [ValidateNotNullOrEmpty]
        [SmartParameter]
        public string? OrderBy { get; set; }

        [SmartParameter]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public int? SiteId { get; set; }

        [SmartParameter]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public int? StatusId { get; set; }

        [SmartParameter]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public int? TeamId { get; set; }

        /// <summary>
        /// This is the only parameter of the "ID" set; one pipeline record can carry several IDs,
        /// and each one leads to its own lookup.
        /// </summary>
        [Alias("ID")]
        [Parameter(
            Mandatory = true,
            ParameterSetName = "ID",
            ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true)]
        [SmartParameter]
        public int[]? TicketId { get; set; }

        /// <summary>
        /// Required whenever the "Default" set is used, so every list request is scoped to one
        /// ticket type.
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "Default")]
        public int TicketType { get; set; }

        [SmartParameter]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public int? UserId { get; set; }

        [SmartParameter]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public string? Username { get; set; }

        /// <summary>
        /// Gets or sets the number of tickets to return.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [ValidateRange(1, int.MaxValue)]
        [SmartParameter]
        public int Limit { get; set; } = DefaultLimit;

        private protected override void ProcessRecord(IDomainMapper mapper)
        {
            IEnumerable<PSObject> objects;
            if (ParameterSetName == "ID")
            {
                // Select is lazy, so GetTicket runs once per ID only when WriteObject enumerates
                // the sequence below.
                objects = TicketId!.Select(mapper.GetTicket);
            }
            else
            {
                objects = mapper.ListTickets(TicketType, options =>
                {
                    // The switches are copied only when present, so an omitted switch leaves the
                    // option at whatever value the options object already holds.
                    if (OnlyOpen)
                    {
                        options.OnlyOpen = true;
                    }

                    if (OnlyClosed)
                    {
                        options.OnlyClosed = true;
                    }

                    // Limit defaults to DefaultLimit (50) and is validated to lie between 1 and
                    // int.MaxValue; the nullable IDs below pass through as null when not given.
                    options.Limit = Limit;
                    options.SiteId = SiteId;
                    options.TeamId = TeamId;
                    options.UserId = UserId;
                    options.AssetId = AssetId;
                    options.AgentId = AgentId;
                    options.ClientId = ClientId;
                    options.StatusId = StatusId;
                    options.Username = Username;
                    options.IsFlagged = IsFlagged;
                    options.CategoryId = CategoryId;
                    options.Descending = Descending;
                    // OrderBy is mapped through GetJsonName for the Ticket model before it is
                    // sent.
                    options.OrderBy = OrderBy.GetJsonName<Ticket>();
                    // With no Filters this is null; otherwise the filter objects are built into an
                    // advanced query against the Ticket model.
                    options.AdvancedSearch = Filters?.BuildAdvancedQuery<Ticket>();
                });
            }

            // Enumerating here writes each ticket as its own pipeline object and forces the lazy
            // lookups to run while the mapper's AppDomain is still loaded.
            WriteObject(objects, enumerateCollection: true);
        }
    }
}
