/*
 * Holds a background job's status as read from JSON. JobStatus carries the id, status text and
 * message, with constants naming the known status strings. DeleteTicketsJobStatus adds per-item
 * results, each JobResult giving an action, item id, status and success flag.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Model
{
    internal class JobStatus
    {
        /// <summary>
        /// Status is a plain string, so these constants are only compared against it and are not
        /// enforced when deserializing.
        /// </summary>
        public const string Completed = "completed";
        public const string Killed = "killed";
        public const string Failed = "failed";
        public const string Queued = "queued";
        public const string Working = "working";

        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
    }

    internal class DeleteTicketsJobStatus:JobStatus
    {
        [JsonProperty("results")]
        public List<JobResult> Results { get; set; }
    }

    internal class JobResult
    {
        [JsonProperty("action")]
        public string Action { get; set; }
        [JsonProperty("id")]
        public long? Id { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("success")]
        public bool? Success { get; set; }
    }
}
