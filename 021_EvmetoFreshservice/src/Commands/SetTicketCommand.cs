/*
 * Applies one set of field values, plus optional asset links, to each ticket in TicketId and
 * writes each id after its update call returns. Values are converted once against the creatable
 * fields for the workspace. The same dictionary is then sent for every ticket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.Freshservice.Extensions;

namespace Evmeto.Freshservice.Commands
{
    [Cmdlet(VerbsCommon.Set, "FreshserviceTicket")]
    [OutputType(typeof(long))]
    public class SetTicketCommand
        : FreshserviceCommand
    {
        /// <summary>
        /// AllowEmptyCollection lets an empty array bind. The loop then does nothing and writes
        /// nothing.
        /// </summary>
        [Parameter(Mandatory = true,
                   ValueFromPipeline = true,
                   ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [ValidateRange(1L, Int64.MaxValue)]
        [AllowEmptyCollection]
        [Alias("ID")]
        public long[] TicketId { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        [Parameter(Mandatory = false)]
        [AllowEmptyCollection]
        [ValidateNotNull]
        [ValidateRange(1L, Int64.MaxValue)]
        public long[] AssetDisplayId { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNull]
        [ValidateRange(1L, Int64.MaxValue)]
        public long WorkspaceId { get; set; }

        protected override void ProcessFreshserviceRecord()
        {
            var fields = WorkspaceId > 0
                             ? Service.GetTicketFields(WorkspaceId).Where(f => f.CanCreate).ToList()
                             : Service.GetTicketFields().Where(f => f.CanCreate).ToList();

            var data = Values.ToRuntimeDictionary()
                            .ToFreshserviceInputs(fields);

            foreach (var ticketId in TicketId)
            {
                try
                {
                    // AddAssets runs on every iteration, but it writes an equal list to the same
                    // key each time, so every ticket receives the same data.
                    if (AssetDisplayId?.Length > 0)
                    {
                        AddAssets(data);
                    }

                    Service.UpdateTicket(ticketId, data);
                    WriteObject(ticketId);
                }
                catch (Exception ex)
                {
                    // A failure stops the command. Earlier tickets stay updated, and later ones in
                    // the array are skipped.
                    throw new RuntimeException($"Error updating ticket with ID {ticketId}: {ex}.");
                }
            }
        }

        /// <summary>
        /// Example: AssetDisplayId 5,7 gives assets = [{display_id = 5}, {display_id = 7}]. The key
        /// is set after conversion, so it replaces any assets entry derived from Values.
        /// </summary>
        private void AddAssets(IDictionary<string, object> data)
        {
            var assetIds = AssetDisplayId.ToList();
            var assets = new List<object>();

            foreach (var assetId in assetIds)
            {
                assets.Add(new
                {
                    display_id = assetId
                });
            }

            data["assets"] = assets;
        }
    }
}
