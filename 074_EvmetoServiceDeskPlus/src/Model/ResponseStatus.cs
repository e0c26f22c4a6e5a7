using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.IntegrationModule.Common.Extensions;
using Newtonsoft.Json;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// statusCode: Represents the response success code. This is numeric data.
    /// status: Represents the response status (whether success or failed)
    /// messages: Provides information about the entire set of messages
    /// Form the API documentation:
    /// </summary>
    internal sealed class ResponseStatus
    {
        private readonly List<StatusMessage> _messages = new List<StatusMessage>();

        public ResponseStatus(IDictionary<string, object> source)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            StatusCode = Convert.ToInt64(source.GetValueOrDefault("status_code"));
            // A missing status becomes an empty string, so IsSuccess is false instead of throwing.
            Status = Convert.ToString(source.GetValueOrDefault("status") ?? string.Empty);

            // When messages is absent or not a sequence, the status keeps no messages.
            if (!(source.GetValueOrDefault("messages") is IEnumerable<object> objects))
            {
                return;
            }

            // Only ExpandoObject entries are kept and any other entry is skipped without notice.
            foreach (var expando in objects.OfType<System.Dynamic.ExpandoObject>())
            {
                _messages.Add(new StatusMessage(expando));
            }
        }

        public ResponseStatus(Int64 statusCode, string status, params StatusMessage[] messages)
        {
            StatusCode = statusCode;
            // A status built in code must be non-empty, unlike one parsed from a reply.
            Status = Ensure.String.IsNotNullOrEmpty(status, nameof(status));
            _messages.AddRange(messages);
        }

        public Int64 StatusCode { get; set; }

        public string Status { get; set; }

        public bool IsSuccess => Status.Equals("success", StringComparison.OrdinalIgnoreCase);

        public ICollection<StatusMessage> Messages => _messages;
    }
}
