/*
 * Runbook record published to Orchestrator as activity data, built either from a legacy service
 * Runbook or by deserialising JSON. Each published property carries attributes naming its activity
 * output, the filter relation offered in the designer and, for most of them, the field name used
 * for API filtering. Times are stored as UTC offsets and published in local time, and the folder
 * path is derived from Path and Name on every read.
 */
using Evmeto.IntegrationPack.RunbookManagement.SCOService;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;
using Relation = Evmeto.IntegrationPack.RunbookManagement.Service.Filter.Relation;

namespace Evmeto.IntegrationPack.RunbookManagement.Data
{
    [ActivityData]
    public class RunbookData : ActivityDataBase
    {
        /////////////////////
        /// Constructors
        ////////////////////

        public RunbookData(Runbook runbook)
        {
            // IDs are stored as hyphenated "D" strings, so both construction routes publish and
            // compare them as text.
            RunbookId = runbook.Id.ToString("D");
            FolderId = runbook.FolderId.ToString("D");
            Name = runbook.Name;
            // The legacy service gives UTC clock times with no zone, so they are labelled UTC.
            CreationTimeUtc = System.DateTime.SpecifyKind(runbook.CreationTime, System.DateTimeKind.Utc);
            LastModifiedTimeUtc = System.DateTime.SpecifyKind(runbook.LastModifiedTime, System.DateTimeKind.Utc);
            Path = runbook.Path;
            IsMonitor = runbook.IsMonitor;
        }

        /// <summary>
        /// Default constructor for serialisation unit testing
        /// </summary>
        public RunbookData()
        {            
        }

        /////////////////////
        /// Properties
        ////////////////////

        [ActivityOutput("Runbook ID", "The ID of the runbook")]
        [ActivityFilter("Runbook ID", Relations = Relation.Guid)]
        [ApiFilter("Id", Service.Filter.Type.Guid)]
        [JsonProperty("Id")]
        public string RunbookId { get; set; }

        /// <summary>
        /// Comes straight from the runbook record, unlike Folder Path, which is computed.
        /// </summary>
        [ActivityOutput("Folder ID", "The ID of the folder that contains the runbook")]
        [ActivityFilter("Folder ID", Relations = Relation.Guid)]
        [ApiFilter("FolderId", Service.Filter.Type.Guid)]
        public string FolderId { get; set; }

        [ActivityOutput("Runbook Name", "The name of the runbook")]
        [ActivityFilter("Runbook Name", Relations = Relation.Text)]
        [ApiFilter("Name", Service.Filter.Type.String)]
        public string Name { get; set; }

        /// <summary>
        /// Read-only and derived from CreationTimeUtc. DateTimeOffset.LocalDateTime applies the offset
        /// when converting to local time.
        /// </summary>
        [ActivityOutput("Created", "The date/time that the runbook was created")]
        [ActivityFilter("Created", Relations = Relation.DateTime)]
        [ApiFilter("CreationTime", Service.Filter.Type.DateTime)]
        public System.DateTime CreationTimeLocal { get { return this.CreationTimeUtc.LocalDateTime; } }

        /// <summary>
        /// Backs CreationTimeLocal; the legacy constructor sets it from a UTC-kind DateTime, giving
        /// an offset of zero.
        /// </summary>
        [JsonProperty("CreationTime")]
        public System.DateTimeOffset CreationTimeUtc { get; set; }

        [ActivityOutput("Last Modified Time", "The date/time that the runbook was last modified")]
        [ActivityFilter("Last Modified Time", Relations = Relation.DateTime)]
        [ApiFilter("LastModifiedTime", Service.Filter.Type.DateTime)]        
        public System.DateTime LastModifiedTimeLocal { get { return this.LastModifiedTimeUtc.LocalDateTime; } }

        /// <summary>
        /// Backs LastModifiedTimeLocal and is filled the same way as CreationTimeUtc.
        /// </summary>
        [JsonProperty("LastModifiedTime")]
        public System.DateTimeOffset LastModifiedTimeUtc { get; set; }

        [ActivityOutput("Path", "The path to the runbook")]
        [ActivityFilter("Path", Relations = Relation.Text)]
        [ApiFilter("Path", Service.Filter.Type.String)]
        public string Path { get; set; }

        /// <summary>
        /// Has no setter and no ApiFilter attribute; each read recomputes it, e.g. Path \Ops\Backup
        /// with Name Backup gives \Ops, \Backup gives \, and a Path not ending in Name gives null.
        /// </summary>
        [ActivityOutput("Folder Path", "The path of the folder that contains the runbook")]
        [ActivityFilter("Folder Path", Relations = Relation.Text)]
        public string FolderPath { get { return PathUtils.GetFolderPath(this.Path, this.Name); } }

        [ActivityOutput("Is Monitor", "Indicates whether the runbook is a monitor")]
        [ActivityFilter("Is Monitor", Relations = Relation.Guid)]
        [ApiFilter("IsMonitor", Service.Filter.Type.Bool)]
        public bool IsMonitor { get; set; }
    }
}
