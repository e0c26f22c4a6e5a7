/*
 * Collects the response_status entries from a parsed ServiceDesk Plus reply, which may hold a list
 * of status objects or a single one. The response succeeds only when every collected status
 * succeeds.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.ServiceDeskPlus.Model
{
    internal class ServiceDeskResponse
    {
        private readonly IList<ResponseStatus> _responseStatus = new List<ResponseStatus>();

        public ServiceDeskResponse(IDictionary<string, object> source)
        {
            // With no response_status the list stays empty, and IsSuccess is then true.
            if (!source.TryGetValue("response_status", out var value))
            {
                return;
            }

            if (value is IEnumerable<object> objects)
            {
                // List items that are not ExpandoObject are skipped.
                _responseStatus.AddRange(objects.OfType<ExpandoObject>().Select(x => new ResponseStatus(x)));
            }
            else
            {
                // A single value that is not an ExpandoObject makes this cast throw.
                var status = new ResponseStatus((ExpandoObject)value);
                _responseStatus.Add(status);
            }
        }

        public ICollection<ResponseStatus> Status => _responseStatus;

        public bool IsSuccess => !Status.Any(x => !x.IsSuccess);
    }
}
