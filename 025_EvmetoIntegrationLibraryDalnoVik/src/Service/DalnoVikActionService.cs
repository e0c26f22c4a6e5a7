/*
 * Wraps the REST endpoints for actions. Each public method builds a RestRequest with a relative
 * path and an HTTP verb, attaches a JSON body if it has one, and passes it to a base-class
 * executor along with its own method name. Create, end and update read an HREF back from the
 * response: create turns it into a numeric id, and end and update pass it to an id check. Reads
 * return the response data as a dictionary, or go through the shared paged record lookup.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using RestSharp;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    /// <summary>
    /// This service is used to communicate with DalnoVik's REST API to move actions in and out of DalnoVik.
    /// </summary>
    public class DalnoVikActionService : DalnoVikServiceBase, IDalnoVikActionService
    {
        /// <inheritdoc />
        public DalnoVikActionService(DalnoVikServiceConfig config)
            : this(config, NullLogger.Instance)
        {
        }

        /// <inheritdoc />
        public DalnoVikActionService(DalnoVikServiceConfig config, ILogger logger)
            : base(config, logger)
        {
        }

        /// <inheritdoc />
        public long CreateAction(string requestNumber, IDictionary<string, object> data)
        {
            // The action is posted under the given request's path, not the top-level actions
            // resource.
            var request = new RestRequest($"requests/{requestNumber}/actions")
            {
                Method = Method.POST,
                RequestFormat = DataFormat.Json
            };

            var body = new CreateEvActionBody(data);

            request.AddJsonBody(body);

            var response = ExecuteRequestHrefResponse(request, nameof(CreateAction));

            // If the id taken from the HREF does not parse as a long, for example null or
            // non-numeric text, the method returns 0 instead of throwing, so callers must read 0
            // as no id.
            if (!long.TryParse( ExtractId(response.Data.HREF), out var id))
            {
                return 0;
            }

            return id;
        }

        /// <inheritdoc />
        public void EndAction(string requestNumber, IDictionary<string, object> data)
        {
            var request = new RestRequest($"actions/{requestNumber}")
            {
                Method = Method.PUT,
                RequestFormat = DataFormat.Json
            };

            var body = new EndEvActionBody(data);

            request.AddJsonBody(body);

            var response = ExecuteRequestHrefResponse(request, nameof(EndAction));

            // Passes the returned HREF, the id used in the path and this method's name to the
            // shared id check.
            CheckHrefId(response, requestNumber, nameof(EndAction));
        }

        /// <inheritdoc />
        public GetResponse GetActions(GetParams @params)
        {
            return GetRecords(@params, ActionsResource);
        }

        /// <inheritdoc />
        public IDictionary<string, object> GetAction(long actionId)
        {
            var request = new RestRequest($"{ActionsResource}/{actionId}")
            {
                Method = Method.GET,
                RequestFormat = DataFormat.Json
            };

            var response = ExecuteRequestSingleRecordResponse(request, nameof(GetAction));

            return response.Data;
        }

        /// <inheritdoc />
        public void UpdateAction(long actionId, IDictionary<string, object> data)
        {
            var request = new RestRequest($"{ActionsResource}/{actionId}")
            {
                Method = Method.PUT,
                RequestFormat = DataFormat.Json
            };

            // Unlike create and end, the caller's dictionary is sent as the body directly, with no
            // wrapper type around it.
            request.AddJsonBody(data);

            var response = ExecuteRequestHrefResponse(request, nameof(UpdateAction));

            // The numeric id is turned into text so it can be checked against the id carried in
            // the HREF.
            CheckHrefId(response, actionId.ToString(), nameof(UpdateAction));
        }
    }
}
