/*
 * Reads the description text of an action or a request. GetDescription builds the path for the
 * type and id, fetches one record, and takes the matching field from its data. Only "Action" and
 * "Request" are handled; any other type throws DalnoVikServiceException when the path is built,
 * before a request is made.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using RestSharp;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    public class DalnoVikDescriptionService : DalnoVikServiceBase, IDalnoVikDescriptionService
    {
        public DalnoVikDescriptionService(DalnoVikServiceConfig config)
            : this(config, NullLogger.Instance)
        {
        }

        public DalnoVikDescriptionService(DalnoVikServiceConfig config, ILogger logger)
            : base(config, logger)
        {
        }

        /// <inheritdoc />
        public string GetDescription(string objectType, object recordId)
        {
            var request = new RestRequest(GetDescriptionResource(recordId, objectType))
            {
                Method = Method.GET,
                RequestFormat = DataFormat.Json
            };

            var queryResults = ExecuteRequestSingleRecordResponse(request, nameof(GetDescription));

            // For "Request" the path is the comment sub-resource and the value is its COMMENT
            // field; for "Action" they are the description sub-resource and DESCRIPTION.
            return GetDescriptionValue(queryResults.Data, objectType);
        }

        private static string GetDescriptionValue(IReadOnlyDictionary<string, object> restResponseData, string objectType)
        {
            switch (objectType)
            {
                case "Action":
                    return restResponseData["DESCRIPTION"].ToString();
                case "Request":
                    return restResponseData["COMMENT"].ToString();
                default:
                    // Only reachable if this switch and GetDescriptionResource stop listing the
                    // same types.
                    throw new DalnoVikServiceException($"Invalid object type specified: {objectType}.");
            }
        }

        /// <summary>
        /// Example: "Action" with recordId 5 gives the actions resource followed by /5/description.
        /// Matching is case-sensitive.
        /// </summary>
        private static string GetDescriptionResource(object recordId, string objectType)
        {
            switch (objectType)
            {
                case "Action":
                    {
                        return $"{ActionsResource}/{recordId}/description";
                    }
                case "Request":
                    {
                        return $"{RequestsResource}/{recordId}/comment";
                    }
                default:
                    throw new DalnoVikServiceException($"Invalid object type specified: {objectType}.");
            }
        }
    }
}
