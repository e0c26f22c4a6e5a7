using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
    /// <summary>
    /// The error body of a failed call: general messages and messages per field.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class ErrorCollection
    {
        private List<string> _errorMessages;
        private Dictionary<string, string> _errors;

        [JsonProperty("errorMessages")]
        public List<string> ErrorMessages
        {
            // Created on first read, so callers can enumerate without a null check even when the
            // body lacked the field or null was assigned.
            get { return _errorMessages ?? (_errorMessages = new List<string>()); }
            set { _errorMessages = value; }
        }

        [JsonProperty("errors")]
        public Dictionary<string, string> Errors
        {
            // Same lazy default for the per-field messages.
            get { return _errors ?? (_errors = new Dictionary<string, string>()); }
            set { _errors = value; }
        }
    }
}
