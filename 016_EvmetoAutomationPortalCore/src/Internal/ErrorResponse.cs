/*
 * JSON body of an error reply from the service, holding its messages, a stack trace and a success
 * flag.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evmeto.AutomationPortal.Core.Internal
{
    [Serializable]
    public class ErrorResponse
    {
        private List<string> _errorMessages;

        [JsonProperty("errorMessages")]
        public List<string> ErrorMessages
        {
            // Creates the list on first read, so callers such as string.Join never get a null
            // list.
            get => _errorMessages ?? (_errorMessages = new List<string>());
            set => _errorMessages = value;
        }


        [JsonProperty("stackTrace")]
        public string StackTrace { get; set; }


        [JsonProperty("success")]
        public bool Success { get; set; }
    }
}
