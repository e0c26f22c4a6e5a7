/*
 * Base of each reply type here, carrying the common status fields that every derived class fills
 * during deserialization.
 */
using System.Collections.Generic;
using Evmeto.Slack.Client.Data;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Response
{
    /// <summary>
    /// Contains common properties shared across API responses
    /// </summary>
    /// <seealso href="https://api.slack.com/web#responses" />
    public abstract class SlackResponse
    {
        // Common Slack response props
        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("errors")]
        public IList<string> Errors { get; set; }

        [JsonProperty("needed")]
        public string Needed { get; set; }

        /// <summary>
        /// A plain bool, so it reads false when the key is missing from the reply, and a body
        /// without ok looks like a failure.
        /// </summary>
        [JsonProperty("ok")]
        public bool Ok { get; set; }

        [JsonProperty("provided")]
        public string Provided { get; set; }

        [JsonProperty("warning")]
        public string Warning { get; set; }
    }
}
