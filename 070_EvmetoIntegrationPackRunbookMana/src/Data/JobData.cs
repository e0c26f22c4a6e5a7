using Evmeto.IntegrationPack.RunbookManagement.SCOService;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;
using Relation = Evmeto.IntegrationPack.RunbookManagement.Service.Filter.Relation;

namespace Evmeto.IntegrationPack.RunbookManagement.Data
{
    /// <summary>
    /// Job record published as correlated data. It is filled from an SCOService.Job or deserialised
    /// from JSON.
    /// </summary>
    [ActivityData]
    public class JobData : ActivityDataBase
    {
        /////////////////////
        /// Constructors
        ////////////////////

        public JobData(Job job)
        {
            JobId = job.Id.ToString("D");
            RunbookId = job.RunbookId.ToString("D");
            // A job with no runbook server yet gets an empty string rather than null, the same as
            // the property initialiser.
            this.RunbookServerId = (job.RunbookServerId.HasValue) ? job.RunbookServerId.Value.ToString("D") : string.Empty;
            // The legacy service gives UTC clock times with no zone, so they are labelled UTC.
            CreationTimeUtc = System.DateTime.SpecifyKind(job.CreationTime, System.DateTimeKind.Utc);
            LastModifiedTimeUtc = System.DateTime.SpecifyKind(job.LastModifiedTime, System.DateTimeKind.Utc);
            // Status is copied as the service gives it. The filter options on this property list
            // the values that can be picked.
            Status = job.Status;

            // We can't expose the parameters on the job object
            // If we were to try to, we'd have to make a call to OrchestratorContext and get the JobParameters
            // However, in some instances we won't be using the OrchestratorContext (e.g. if we've called OData directly)

            // What we could do is filter the entire JobParameter list by the job ID
            // However, 
            //              a) we don't know that the JobParameters are necessarily loaded in the session (although they would be if we've used the orchestrator context)
            //              b) performing a distinct foreach on the JobId isn't pretty
        }

        /// <summary>
        /// Default constructor for serialisation unit testing
        /// </summary>
        public JobData()
        {            
        }

        /////////////////////
        /// Properties
        ////////////////////

        [ActivityOutput("Job ID", "The unique ID of the runbook job")]
        [ActivityFilter("Job ID", Relations = Relation.Guid)]
        [ApiFilter("Id", Service.Filter.Type.Guid)]
        [JsonProperty("Id")]
        public string JobId { get; set; }

        [ActivityOutput("Runbook ID", "The unique ID of the runbook that started the job")]
        [ActivityFilter("Runbook ID", Relations = Relation.Guid)]
        [ApiFilter("RunbookId", Service.Filter.Type.Guid)]
        public string RunbookId { get; set; }

        /// <summary>
        /// Defaults to empty so that both constructors leave it non-null.
        /// </summary>
        [ActivityOutput("Runbook Server ID", "The unique id of the runbook server that the job ran on")]
        [ActivityFilter("Runbook Server ID", Relations = Relation.Guid)]
        [ApiFilter("RunbookServerId", Service.Filter.Type.Guid)]
        public string RunbookServerId { get; set; } = string.Empty;
        
        /// <summary>
        /// The filter only offers the listed status values. Any other value can't be chosen in the
        /// designer.
        /// </summary>
        [ActivityOutput("Status", "The job status")]
        [ActivityFilter("Status", Options = "Canceled,Completed,Failed,Pending,Running", Relations = Relation.Text)]
        [ApiFilter("Status", Service.Filter.Type.String)]
        public string Status { get; set; }

        /// <summary>
        /// Labelled "Start Time" but filtered on the API's CreationTime field.
        /// </summary>
        [ActivityOutput("Start Time", "The date/time that the job was created")]
        [ActivityFilter("Start Time", Relations = Relation.DateTime)]
        [ApiFilter("CreationTime", Service.Filter.Type.DateTime)]
        public System.DateTime CreationTimeLocal { get { return this.CreationTimeUtc.LocalDateTime; } }

        /// <summary>
        /// The JSON "CreationTime" maps here. The local-time output is derived from it.
        /// </summary>
        [JsonProperty("CreationTime")]
        public System.DateTimeOffset CreationTimeUtc { get; set; }

        [ActivityOutput("Last Modified Time", "The date/time that the job was last modified")]
        [ActivityFilter("Last Modified Time", Relations = Relation.DateTime)]
        [ApiFilter("LastModifiedTime", Service.Filter.Type.DateTime)]
        public System.DateTime LastModifiedTimeLocal { get { return this.LastModifiedTimeUtc.LocalDateTime; } }

        [JsonProperty("LastModifiedTime")]
        public System.DateTimeOffset LastModifiedTimeUtc { get; set; }
    }
}
