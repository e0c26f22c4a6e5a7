/*
 * Retrieves Freshservice tickets for a PowerShell pipeline and turns each returned record into a
 * PSObject. ProcessFreshserviceRecord picks one private fetch method from the active parameter
 * set. Each fetch method loads the readable ticket field definitions for the workspace, asks
 * Service for rows, and hands the rows and fields to the base class for conversion and output.
 * During that conversion the GetValue override takes over the assets field and builds its nested
 * items from the asset field definitions instead of the ticket ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.Freshservice.Core.Data;
using Evmeto.Freshservice.Core.Extensions;
using Evmeto.Freshservice.Domain;

namespace Evmeto.Freshservice.Commands
{
    /// <summary>
    /// With no parameters, or only WorkspaceId, PowerShell resolves to the Default set, which lists
    /// every ticket through GetTickets(long).
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "FreshserviceTicket", DefaultParameterSetName = Names.ParameterSet.Default)]
    [OutputType(typeof(PSObject))]
    public class GetTicketCommand
        : FreshserviceCommand
    {
        /// <summary>
        /// Filter is mandatory in ByFilter and optional in ByEmail. ValidateNotNullOrEmpty means a
        /// supplied value is never empty, so in ByEmail the empty check only detects that Filter
        /// was left out.
        /// </summary>
        [Parameter(Mandatory = true,
                   ParameterSetName = Names.ParameterSet.ByFilter)]
        [Parameter(Mandatory = false,
                   ParameterSetName = Names.ParameterSet.ByEmail)]
        [ValidateNotNullOrEmpty]
        public string Filter { get; set; }

        [Parameter(Mandatory = true,
                   ParameterSetName = Names.ParameterSet.ByEmail)]
        [ValidateNotNullOrEmpty]
        public string Email { get; set; }

        [Parameter(Mandatory = true,
                   ParameterSetName = Names.ParameterSet.ByRequesterId)]
        [ValidateNotNull]
        [ValidateRange(1L, Int64.MaxValue)]
        public long RequesterId { get; set; }

        /// <summary>
        /// WorkspaceId belongs to every set but is never required. ValidateRange only runs on a
        /// supplied value, so an omitted WorkspaceId stays 0, which GetTicketFields treats as no
        /// workspace.
        /// </summary>
        [Parameter(Mandatory = false,
                   ParameterSetName = Names.ParameterSet.ByEmail)]
        [Parameter(Mandatory = false,
                   ParameterSetName = Names.ParameterSet.ByFilter)]
        [Parameter(Mandatory = false,
                   ParameterSetName = Names.ParameterSet.ById)]
        [Parameter(Mandatory = false,
                   ParameterSetName = Names.ParameterSet.ByRequesterId)]
        [Parameter(Mandatory = false,
                   ParameterSetName = Names.ParameterSet.Default)]
        [ValidateNotNull]
        [ValidateRange(1L, Int64.MaxValue)]
        public long WorkspaceId { get; set; }

        /// <summary>
        /// TicketId binds per pipeline item, so ProcessFreshserviceRecord may run once for each
        /// piped object. An array passed directly is handled in a single run.
        /// </summary>
        [Parameter(Mandatory = true,
                   ParameterSetName = Names.ParameterSet.ById,
                   ValueFromPipeline = true,
                   ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [ValidateRange(1L, Int64.MaxValue)]
        [Alias("ID")]
        public long[] TicketId { get; set; }

        [Parameter(Mandatory = false,
                   ParameterSetName = Names.ParameterSet.ById)]
        [ValidateNotNull]
        public SwitchParameter IncludeAssets { get; set; }

        protected override void ProcessFreshserviceRecord()
        {
            switch (ParameterSetName)
            {
                case Names.ParameterSet.ById:
                    GetTicket(TicketId, IncludeAssets, WorkspaceId);
                    break;

                case Names.ParameterSet.ByRequesterId:
                    GetTicketsByRequester(RequesterId, WorkspaceId);
                    break;

                // Example: -Email alone takes GetTicketsByEmail. Adding -Filter switches to the
                // service overload that takes both the filter and the email.
                case Names.ParameterSet.ByEmail:
                    if (Filter.IsNullOrEmpty())
                    {
                        GetTicketsByRequester(Email, WorkspaceId);
                    }
                    else
                    {
                        GetTicketsByRequester(Email, Filter, WorkspaceId);
                    }
                    break;

                case Names.ParameterSet.ByFilter:
                    GetTickets(Filter, WorkspaceId);
                    break;

                default:
                    GetTickets(WorkspaceId);
                    break;
            }
        }

        /// <summary>
        /// Field definitions are fetched once and reused for every id, but each id is its own
        /// service request. Each object is written as soon as it is converted, so earlier tickets
        /// reach the pipeline even if a later id fails.
        /// </summary>
        private void GetTicket(IEnumerable<long> ticketId, SwitchParameter includeAssets, long workspaceId)
        {
            var fields = GetTicketFields(workspaceId);
            foreach (var id in ticketId)
            {
                var row = Service.GetTicket(id, includeAssets);
                var obj = ToPsObject(row, fields);

                WriteObject(obj);
            }
        }

        private void GetTicketsByRequester(long requesterId, long workspaceId)
        {
            var fields = GetTicketFields(workspaceId);
            var rows = Service.GetTickets(requesterId, workspaceId);

            WriteObjects(fields, rows);
        }

        private void GetTicketsByRequester(string requesterEmail, string filter, long workspaceId)
        {
            var fields = GetTicketFields(workspaceId);
            var rows = Service.GetTickets(filter, requesterEmail, workspaceId);

            WriteObjects(fields, rows);
        }

        private void GetTicketsByRequester(string requesterEmail, long workspaceId)
        {
            var fields = GetTicketFields(workspaceId);
            var rows = Service.GetTicketsByEmail(requesterEmail, workspaceId);

            WriteObjects(fields, rows);
        }

        private void GetTickets(long workspaceId)
        {
            var fields = GetTicketFields(workspaceId);
            var rows = Service.GetTickets(workspaceId);

            WriteObjects(fields, rows);
        }

        private void GetTickets(string filter, long workspaceId)
        {
            var fields = GetTicketFields(workspaceId);
            var rows = Service.GetTickets(filter, workspaceId);

            WriteObjects(fields, rows);
        }

        /// <summary>
        /// Every field except assets keeps the base conversion. The name test ignores case, so
        /// Assets or ASSETS also takes the custom path.
        /// </summary>
        protected override object GetValue(IDictionary<string, object> record, FieldInfo field)
        {
            // custom processing for assets field
            if (!IsAssetsField(field))
            {
                return base.GetValue(record, field);
            }

            return GetAssetsPsObjects(record, field);
        }

        private static bool IsAssetsField(FieldInfo field)
        {
            return field.Name.Equals("assets", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns null when the record lacks the key or its value is not a list of objects, so the
        /// property becomes null rather than an empty array. An empty list still gives an empty
        /// array. Entries that are not string-keyed dictionaries are skipped, so the result can be
        /// shorter than the source list.
        /// </summary>
        private PSObject[] GetAssetsPsObjects(IDictionary<string, object> record, FieldInfo field)
        {
            if (!record.TryGetValue(field.Name, out object value) || !(value is IList<object> list))
            {
                return null;
            }

            var fields = Service.GetAssetFields().Where(f => f.CanGet);
            var objects = new List<PSObject>();

            foreach (var item in list)
            {
                if (!(item is IDictionary<string, object> obj))
                {
                    continue;
                }

                objects.Add(ToPsObject(obj, fields));
            }

            return objects.ToArray();
        }

        /// <summary>
        /// A workspaceId of 0 or less falls back to the workspace-independent field list. In
        /// practice that is the unset default, because the parameter's range check forbids passing
        /// such values.
        /// </summary>
        private IList<FieldInfo> GetTicketFields(long workspaceId)
        {
            return workspaceId <= 0
                       ? Service.GetTicketFields().Where(f => f.CanGet).ToList()
                       : Service.GetTicketFields(workspaceId).Where(f => f.CanGet).ToList();
        }
    }
}
