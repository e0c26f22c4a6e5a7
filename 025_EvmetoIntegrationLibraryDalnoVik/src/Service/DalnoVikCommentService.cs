/*
 * Reads one comment-like text field for a single record of a given object type. GetComment builds
 * a path from the type and record id, fetches that one record, and then picks the field out of the
 * returned data using the same type. The two private switches work as a pair: one chooses the
 * sub-resource path and the other chooses the matching JSON key. An unknown type string is
 * rejected before any request is sent, because the path switch runs first and throws.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using RestSharp;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    public class DalnoVikCommentService : DalnoVikServiceBase, IDalnoVikCommentService
    {
        /// <inheritdoc />
        public DalnoVikCommentService(DalnoVikServiceConfig config)
            : this(config, NullLogger.Instance)
        {
        }

        /// <inheritdoc />
        public DalnoVikCommentService(DalnoVikServiceConfig config, ILogger logger)
            : base(config, logger)
        {
        }

        /// <inheritdoc />
        public string GetComment(string objectType, object recordId)
        {
            // The path is resolved first, so an unsupported objectType throws
            // DalnoVikServiceException here and no HTTP call is made.
            var request = new RestRequest(GetCommentResource(recordId, objectType))
            {
                Method = Method.GET,
                RequestFormat = DataFormat.Json
            };

            var queryResults = ExecuteRequestSingleRecordResponse(request, "GetComment");

            // Example: objectType "Asset" with recordId 12 requests the comment_asset sub-resource
            // of asset 12 and returns its COMMENT_ASSET value converted with ToString.
            return GetCommentValue(queryResults.Data, objectType);
        }

        /// <summary>
        /// Keys here must stay in step with the paths in GetCommentResource; the returned field
        /// must be present and non-null.
        /// </summary>
        private static string GetCommentValue(IReadOnlyDictionary<string, object> restResponseData, string objectType)
        {
            switch (objectType)
            {
                case "Action":
                    return restResponseData["COMMENT"].ToString();
                case "Asset":
                    return restResponseData["COMMENT_ASSET"].ToString();
                case "Department":
                    return restResponseData["COMMENT_DEPARTMENT"].ToString();
                case "Employee":
                    return restResponseData["COMMENT_EMPLOYEE"].ToString();
                case "Location":
                    return restResponseData["COMMENT_LOCATION"].ToString();
                // For requests the text comes from the description sub-resource and its
                // DESCRIPTION field, not from a comment field.
                case "Request":
                    return restResponseData["DESCRIPTION"].ToString();
                default:
                    // Only reachable if this switch and GetCommentResource stop listing the same
                    // six types.
                    throw new DalnoVikServiceException($"Invalid object type specified: {objectType}.");
            }
        }

        /// <summary>
        /// Maps an object type to its path relative to the API base. recordId is placed into the
        /// string through its ToString, so an id of any type is accepted.
        /// </summary>
        private static string GetCommentResource(object recordId, string objectType)
        {
            // Matching is exact and case-sensitive, so "action" falls through to the default
            // branch and throws.
            switch (objectType)
            {
                case "Action":
                    {
                        return $"{ActionsResource}/{recordId}/comment";
                    }
                case "Asset":
                    {
                        return $"{AssetsResource}/{recordId}/comment_asset";
                    }
                case "Request":
                    {
                        return $"{RequestsResource}/{recordId}/description";
                    }
                case "Department":
                    {
                        return $"{DepartmentsResource}/{recordId}/comment_department";
                    }
                case "Employee":
                    {
                        return $"{EmployeesResource}/{recordId}/comment_employee";
                    }
                case "Location":
                    {
                        return $"{LocationsResource}/{recordId}/comment_location";
                    }
                default:
                    throw new DalnoVikServiceException($"Invalid object type specified: {objectType}.");
            }
        }
    }
}
