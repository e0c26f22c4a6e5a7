using Evmeto.IntegrationLibrary.DalnoVik.Data;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.DalnoVik.Extensions;
using RestSharp;
using System.Linq;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    /// <summary>
    /// Handles requests, assets, links, catalogs and lookups directly, and forwards action,
    /// comment, description and document calls to dedicated services built from the same config and
    /// logger.
    /// </summary>
    public class DalnoVikService : DalnoVikServiceBase,
        IDalnoVikService,
        IDalnoVikActionService,
        IDalnoVikCommentService,
        IDalnoVikDescriptionService,
        IDalnoVikDocumentService
    {
        private readonly IDalnoVikActionService _actionService;
        private readonly IDalnoVikCommentService _commentService;
        private readonly IDalnoVikDescriptionService _descriptionService;
        private readonly IDalnoVikDocumentService _documentService;

        /// <summary>
        /// Uses NullLogger so callers that don't need logging still get a non-null logger.
        /// </summary>
        public DalnoVikService(DalnoVikServiceConfig config)
            : this(config, NullLogger.Instance)
        { }

        public DalnoVikService(DalnoVikServiceConfig config, ILogger logger)
            : base(config, logger)
        {
            _actionService = new DalnoVikActionService(config, logger);
            _commentService = new DalnoVikCommentService(config, logger);
            _descriptionService = new DalnoVikDescriptionService(config, logger);
            _documentService = new DalnoVikDocumentService(config, logger);
        }

        /// <summary>
        /// Closes a request.
        /// </summary>
        /// <param name="requestNumber">The number of the request to close.</param>
        /// <param name="data">Field values to apply to the request.</param>
        public void CloseRequest(string requestNumber, IDictionary<string, object> data)
        {
            // requestNumber is appended without encoding, so it must already be a valid path
            // segment.
            var request = new RestRequest("requests/" + requestNumber,
                Method.PUT)
            {
                RequestFormat = DataFormat.Json
            };

            // CloseEvRequestBody wraps the field values so the PUT acts as a close rather than a
            // plain update like UpdateRequest.
            request.AddJsonBody(new CloseEvRequestBody(data));

            var response = ExecuteRequestHrefResponse(request, nameof(CloseRequest));

            // The server answers with an HREF; its trailing ID is compared to requestNumber so a
            // response for another record is reported through CheckHrefId.
            CheckHrefId(response, requestNumber, nameof(CloseRequest));
        }

        /// <summary>
        /// Creates an action. Returns the action ID.
        /// </summary>
        /// <param name="requestNumber">The 'parent' request of the action.</param>
        /// <param name="data">Field values to apply to the action.</param>
        public long CreateAction(string requestNumber, IDictionary<string, object> data)
        {
            return _actionService.CreateAction(requestNumber, data);
        }

        /// <summary>
        /// Creates an asset. The asset ID is returned.
        /// </summary>
        /// <param name="data">Field values to apply to the asset.</param>
        public string CreateAsset(IDictionary<string, object> data)
        {
            var request = new RestRequest(AssetsResource,
                Method.POST)
            {
                RequestFormat = DataFormat.Json
            };

            request.AddJsonBody(new CreateEvAssetBody(data));

            var response = ExecuteRequestHrefResponse(request, nameof(CreateAsset));

            // The new asset ID is taken from the HREF of the created resource, not from a field in
            // the body.
            return ExtractId(response.Data.HREF);
        }

        /// <summary>
        /// Creates an asset link.
        /// </summary>
        /// <param name="assetId">The 'parent' asset of the link.</param>
        /// <param name="relatedAssetId">The 'child' or related asset of the link.</param>
        /// <param name="data">Field values to apply to the link.</param>
        public void CreateAssetLink(string assetId, string relatedAssetId, IDictionary<string, object> data)
        {
            // The related asset ID is part of the path, so the link is addressed by both ends and
            // data carries only link attributes.
            var request = new RestRequest($"assets/{assetId}/asset-links/{relatedAssetId}",
                Method.POST)
            {
                RequestFormat = DataFormat.Json
            };

            // Unlike requests, link data is sent as-is with no wrapping body type.
            request.AddJsonBody(data);

            var response = ExecuteRequestHrefResponse(request, nameof(CreateAssetLink));

            // For links the HREF is expected to end with the related asset ID, not the parent
            // assetId.
            CheckHrefId(response, relatedAssetId, nameof(CreateAssetLink));
        }

        /// <summary>
        /// Creates a CI link.
        /// </summary>
        /// <param name="ciId">The 'parent' CI of the link.</param>
        /// <param name="childCiId">The 'child' CI of the link.</param>
        /// <param name="data">Field values to apply to the link.</param>
        public void CreateCiLink(string ciId, string childCiId, IDictionary<string, object> data)
        {
            var request = new RestRequest($"configuration-items/{ciId}/item-links/{childCiId}",
                Method.POST)
            {
                RequestFormat = DataFormat.Json
            };

            request.AddJsonBody(data);

            var response = ExecuteRequestHrefResponse(request, nameof(CreateCiLink));

            // For CI links the HREF is expected to end with the child CI ID.
            CheckHrefId(response, childCiId, nameof(CreateCiLink));
        }

        /// <summary>
        /// Creates a request. Returns the request number.
        /// </summary>
        /// <param name="data">Field values to apply to the request.</param>
        public string CreateRequest(IDictionary<string, object> data)
        {
            var request = new RestRequest(RequestsResource,
                Method.POST)
            {
                RequestFormat = DataFormat.Json
            };

            request.AddJsonBody(new CreateEvRequestBody(data));

            var response = ExecuteRequestHrefResponse(request, nameof(CreateRequest));

            // The request number returned comes from the HREF, which is why GetRequest(string)
            // takes a number and not the internal ID.
            return ExtractId(response.Data.HREF);
        }

        /// <summary>
        /// Deletes an asset link.
        /// </summary>
        /// <param name="assetId">The 'parent' asset of the link.</param>
        /// <param name="relatedAssetId">The 'child' or related asset of the link.</param>
        public void DeleteAssetLink(string assetId, string relatedAssetId)
        {
            var request = new RestRequest($"assets/{assetId}/asset-links/{relatedAssetId}",
                Method.DELETE)
            {
                RequestFormat = DataFormat.Json
            };

            // DELETE returns no body, so only the status is checked.
            ExecuteRequestEmptyResponse(request, nameof(DeleteAssetLink));
        }

        /// <summary>
        /// Deletes a CI link.
        /// </summary>
        /// <param name="ciId">The 'parent' CI of the link.</param>
        /// <param name="childCiId">The 'child' CI of the link.</param>
        public void DeleteCiLink(string ciId, string childCiId)
        {
            var request = new RestRequest($"configuration-items/{ciId}/item-links/{childCiId}",
                Method.DELETE)
            {
                RequestFormat = DataFormat.Json
            };

            ExecuteRequestEmptyResponse(request, nameof(DeleteCiLink));
        }

        /// <summary>
        /// Marks an action as done.
        /// </summary>
        /// <param name="requestNumber">The 'parent' request of the action.</param>
        /// <param name="data">Field values to apply to the action.</param>
        public void EndAction(string requestNumber, IDictionary<string, object> data)
        {
            _actionService.EndAction(requestNumber, data);
        }

        /// <summary>
        /// Returns the list of actions which meet the criteria in the provided
        /// <see cref="GetParams"/>
        /// </summary>
        /// <param name="params">Parameters detailing which actions to return.</param>
        public GetResponse GetActions(GetParams @params)
        {
            return _actionService.GetActions(@params);
        }

        /// <summary>
        /// Returns the action with the provided ID.
        /// </summary>
        /// <param name="actionId">The ID of the action.</param>
        public IDictionary<string, object> GetAction(long actionId)
        {
            return _actionService.GetAction(actionId);
        }

        /// <summary>
        /// Returns the asset with the provided asset ID.
        /// </summary>
        /// <param name="assetId">The ID of the asset to return.</param>
        public IDictionary<string, object> GetAsset(string assetId)
        {
            var request = new RestRequest($"assets/{assetId}",
                Method.GET)
            {
                RequestFormat = DataFormat.Json
            };

            // Returns a single record; lookups by ID go through the resource path rather than a
            // filter.
            var response = ExecuteRequestSingleRecordResponse(request,
                nameof(GetAsset));

            return response.Data;
        }

        /// <summary>
        /// Returns the asset catalog entry with the provided ID.
        /// </summary>
        /// <param name="catalogId">The ID of the catalog to return.</param>
        public IDictionary<string, object> GetAssetCatalog(string catalogId)
        {
            var request = new RestRequest($"catalog-assets/{catalogId}",
                Method.GET)
            {
                RequestFormat = DataFormat.Json
            };

            var response = ExecuteRequestSingleRecordResponse(request,
                nameof(GetAssetCatalog));

            return response.Data;
        }

        /// <summary>
        /// Returns the list of asset catalogs which meet the criteria in the provided
        /// <see cref="GetParams"/>
        /// </summary>
        /// <param name="params">Parameters detailing which catalogs to return.</param>
        public GetResponse GetAssetCatalogs(GetParams @params)
        {
            return GetRecords(@params, AssetCatalogsResource);
        }

        /// <summary>
        /// Returns the list of assets which meet the criteria in the provided
        /// <see cref="GetParams"/>
        /// </summary>
        /// <param name="params">Parameters detailing which assets to return.</param>
        public GetResponse GetAssets(GetParams @params)
        {
            return GetRecords(@params, AssetsResource);
        }

        /// <summary>
        /// Returns the list of asset links of the provided asset which meet the criteria
        /// in the provided <see cref="GetParams"/>
        /// </summary>
        /// <param name="assetId">The asset for which to list links.</param>
        /// <param name="params">Parameters detailing which links to return.</param>
        public GetResponse GetAssetLinks(string assetId, GetParams @params)
        {
            // Link listing reuses the generic GetRecords paging and filtering with a per-asset
            // path.
            var relativePath = $"assets/{assetId}/asset-links";
            return GetRecords(@params, relativePath);
        }

        /// <summary>
        /// Returns the list of CI links of the provided CI which meet the criteria
        /// in the provided <see cref="GetParams"/>
        /// </summary>
        /// <param name="ciId">The CI for which to list links.</param>
        /// <param name="params">Parameters detailing which links to return.</param>
        public GetResponse GetCiLinks(string ciId, GetParams @params)
        {
            var relativePath = $"configuration-items/{ciId}/item-links";
            return GetRecords(@params, relativePath);
        }

        /// <summary>
        /// Gets the comment of the requested object.
        /// </summary>
        /// <param name="objectType">The type of object from which to obtain comments.</param>
        /// <param name="recordId">The object identifier for the object from which to obtain comments.</param>
        /// <returns>The comment of the requested object.</returns>
        public string GetComment(string objectType, object recordId)
        {
            return _commentService.GetComment(objectType, recordId);
        }

        /// <summary>
        /// Gets the description of the requested object.
        /// </summary>
        /// <param name="objectType">The type of object from which to obtain comments.</param>
        /// <param name="recordId">The object identifier for the object from which to obtain comments.</param>
        /// <returns>The description of the requested object.</returns>
        public string GetDescription(string objectType, object recordId)
        {
            return _descriptionService.GetDescription(objectType, recordId);
        }

        /// <summary>
        /// Obtains a department record.
        /// </summary>
        /// <param name="departmentId">The ID of the department to obtain.</param>
        /// <returns>A dictionary containing the record.</returns>
        public IDictionary<string, object> GetDepartment(long departmentId)
        {
            // The numeric ID is formatted into the path with ToString, so no user format config
            // applies here.
            var request = new RestRequest($"{DepartmentsResource}/{departmentId}",
                Method.GET)
            {
                RequestFormat = DataFormat.Json
            };

            var response = ExecuteRequestSingleRecordResponse(request,
                nameof(GetDepartment));

            return response.Data;
        }

        /// <summary>
        /// Obtains the department records matching the provided <see cref="GetParams"/>.
        /// </summary>
        /// <param name="params">The filters, fields, rows and sorts to apply to the query.</param>
        public GetResponse GetDepartments(GetParams @params)
        {
            return GetRecords(@params, DepartmentsResource);
        }

        /// <summary>
        /// Obtains an employee record.
        /// </summary>
        /// <param name="employeeId">The ID of the employee to obtain.</param>
        /// <returns>A dictionary containing the record.</returns>
        public IDictionary<string, object> GetEmployee(long employeeId)
        {
            var request = new RestRequest($"{EmployeesResource}/{employeeId}",
                Method.GET)
            {
                RequestFormat = DataFormat.Json
            };

            var response = ExecuteRequestSingleRecordResponse(request,
                nameof(GetEmployee));

            return response.Data;
        }

        /// <summary>
        /// Obtains the employee records matching the provided <see cref="GetParams"/>.
        /// </summary>
        /// <param name="params">The filters, fields, rows and sorts to apply to the query.</param>
        public GetResponse GetEmployees(GetParams @params)
        {
            return GetRecords(@params, EmployeesResource);
        }

        /// <summary>
        /// Obtains a location record.
        /// </summary>
        /// <param name="locationId">The ID of the location to obtain.</param>
        /// <returns>A dictionary containing the record.</returns>
        public IDictionary<string, object> GetLocation(long locationId)
        {
            var request = new RestRequest($"{LocationsResource}/{locationId}",
                Method.GET)
            {
                RequestFormat = DataFormat.Json
            };

            var response = ExecuteRequestSingleRecordResponse(request,
                nameof(GetLocation));

            return response.Data;
        }

        /// <summary>
        /// Obtains the location records matching the provided <see cref="GetParams"/>.
        /// </summary>
        /// <param name="params">The filters, fields, rows and sorts to apply to the query.</param>
        public GetResponse GetLocations(GetParams @params)
        {
            return GetRecords(@params, LocationsResource);
        }

        /// <summary>
        /// Obtains the request with the provided request number.
        /// </summary>
        /// <param name="requestNumber">The request number.</param>
        public IDictionary<string, object> GetRequest(string requestNumber)
        {
            var request = new RestRequest("requests/" + requestNumber,
                Method.GET)
            {
                RequestFormat = DataFormat.Json
            };

            var response = ExecuteRequestSingleRecordResponse(request,
                nameof(GetRequest));

            return response.Data;
        }

        /// <summary>
        /// Obtains the request with the provided request internal ID.
        /// </summary>
        /// <param name="requestId">The request ID.</param>
        /// <param name="fields">The fields you want to retrieve in the request.</param>
        public IDictionary<string, object> GetRequest(long requestId, IList<string> fields = null)
        {
            // The internal REQUEST_ID is not addressable by path, so it is looked up with an int64
            // equality filter on the requests list.
            var filterInfo = new FilterInfo
            {
                Name = "REQUEST_ID",
                Type = "int64"
            };

            // The filter is built with the user format config so the value is serialised the way
            // the server expects.
            var filter = new Filter(Config.UserFormatConfig, filterInfo)
            {
                Op = Filter.Operator.Eq,
                Value = requestId
            };


            // MaxRows of 100 is generous for an equality match on an ID; only the first row is
            // used.
            var @params = new GetParams
            {
                Filters = new List<Filter>
                {
                    filter
                },
                Fields = fields,
                MaxRows = 100
            };

            var response = GetRequests(@params);

            // FirstOrDefault returns null when no row matches, which is turned into an exception
            // rather than returning null.
            var record = response.Records.FirstOrDefault();

            if (record == null)
            {
                throw new DalnoVikServiceException($"Could no find request record with REQUEST_ID = {requestId}.");
            }

            return record;
        }

        /// <summary>
        /// Obtains a request catalog entry based on a request's GUID. The provided identifier must be the
        /// internal atrificial ID, rather than the Integer service catalog ID which is often displayed
        /// within user interface developer panels.
        /// </summary>
        /// <param name="catalogId">The request catalog entry to return.</param>
        public IDictionary<string, object> GetRequestCatalog(long catalogId)
        {
            // Both overloads share one path; a long ID is just formatted as a decimal string.
            return GetRequestCatalog(catalogId.ToString());
        }
        
        /// <summary>
        /// Obtains a request catalog entry based on a request's GUID. The provided identifier must be the
        /// internal atrificial ID, rather than the Integer service catalog ID which is often displayed
        /// within user interface developer panels.
        /// </summary>
        /// <param name="catalogId">The request catalog GUID to return.</param>
        public IDictionary<string, object> GetRequestCatalog(string catalogId)
        {
            var request = new RestRequest($"catalog-requests/{catalogId}",
                Method.GET)
            {
                RequestFormat = DataFormat.Json
            };

            var response = ExecuteRequestSingleRecordResponse(request,
                nameof(GetRequestCatalog));

            return response.Data;
        }

        /// <summary>
        /// Obtains the list of requests which meet the criteria in the provided
        /// <see cref="GetParams"/>
        /// </summary>
        /// <param name="params">Parameters detailing which catalogs to return.</param>
        public GetResponse GetRequestCatalogs(GetParams @params)
        {
            return GetRecords(@params, RequestCatalogsResource);
        }

        /// <summary>
        /// Obtains the list of attachments on a request.
        /// </summary>
        /// <param name="requestNumber">The request number to obtain documents for.</param>
        public IList<DalnoVikDocumentInfo> GetRequestDocuments(string requestNumber)
        {
            return _documentService.GetRequestDocuments(requestNumber);
        }

        /// <summary>
        /// Downloads the document with the given ID from the given request.
        /// </summary>
        /// <param name="requestNumber">The request ID to download documents from.</param>
        /// <param name="documentId">The document ID of the document to download.</param>
        public byte[] DownloadDocument(string requestNumber, string documentId)
        {
            return _documentService.DownloadDocument(requestNumber, documentId);
        }

        /// <summary>
        /// Uploads documents to the provided request.
        /// </summary>
        /// <param name="requestNumber">The request number to upload documents to.</param>
        /// <param name="documents">The documents to upload.</param>
        public IList<string> UploadDocuments(string requestNumber, IEnumerable<DalnoVikDocument> documents)
        {
            return _documentService.UploadDocuments(requestNumber, documents);
        }

        /// <summary>
        /// Obtains the list of requests which meet the criteria in the provided
        /// <see cref="GetParams"/>
        /// </summary>
        /// <param name="params">Parameters detailing which requests to return.</param>
        public GetResponse GetRequests(GetParams @params)
        {
            return GetRecords(@params, RequestsResource);
        }

        /// <summary>
        /// Runs a custom SQL query as defined by the provided <see cref="QueryParams"/>
        /// </summary>
        /// <param name="params">The query details to execute.</param>
        /// <returns>The results of the query.</returns>
        public GetResponse Query(QueryParams @params)
        {
            // Query parameters go in the query string; a GET here carries no JSON body.
            var request = new RestRequest(InternalQueriesResource, Method.GET);
            request.AddParameter("max_rows", @params.MaxRows);
            // QueryInfo is dereferenced without a check, so QueryInfo must be non-null.
            request.AddParameter("queryguid", @params.QueryInfo.QueryGuid);

            // Filter and view GUIDs are optional and omitted when null or empty so the server
            // applies its defaults.
            if (!@params.QueryInfo.FilterGuid.IsNullOrEmpty())
            {
                request.AddParameter("filterguid", @params.QueryInfo.FilterGuid);
            }

            if (!@params.QueryInfo.ViewGuid.IsNullOrEmpty())
            {
                request.AddParameter("viewguid", @params.QueryInfo.ViewGuid);
            }

            var results = ExecuteRequestMultiRecordResponse(request, nameof(Query));

            // The multi-record result is cast to GetResponse, so the data type returned by the
            // multi-record call must be GetResponse or derive from it.
            return (GetResponse)results.Data;
        }

        /// <summary>
        /// Resumes a request which has been put on-hold.
        /// </summary>
        /// <param name="requestNumber">The request number of the request to resume.</param>
        /// <param name="data">Field values to apply to the request.</param>
        public void ResumeRequest(string requestNumber, IDictionary<string, object> data)
        {
            var request = new RestRequest("requests/" + requestNumber,
                Method.PUT)
            {
                RequestFormat = DataFormat.Json
            };

            // RestartEvRequestBody wraps the data so the PUT resumes the on-hold request instead
            // of just updating fields.
            request.AddJsonBody(new RestartEvRequestBody(data));

            var response = ExecuteRequestHrefResponse(request, nameof(ResumeRequest));

            CheckHrefId(response, requestNumber, nameof(ResumeRequest));
        }

        /// <summary>
        /// Puts a request in 'suspended' or 'on hold' state.
        /// </summary>
        /// <param name="requestNumber">The request number of the request to suspend.</param>
        /// <param name="data">Field values to apply to the request.</param>
        public void SuspendRequest(string requestNumber, IDictionary<string, object> data)
        {
            var request = new RestRequest("requests/" + requestNumber,
                Method.PUT)
            {
                RequestFormat = DataFormat.Json
            };

            // SuspendEvRequestBody wraps the data so the PUT puts the request on hold.
            request.AddJsonBody(new SuspendEvRequestBody(data));

            var response = ExecuteRequestHrefResponse(request, nameof(SuspendRequest));

            CheckHrefId(response, requestNumber, nameof(SuspendRequest));
        }

        /// <summary>
        /// Updates an action.
        /// </summary>
        /// <param name="actionId">The 'parent' action to update.</param>
        /// <param name="data">Field values to apply to the request.</param>
        public void UpdateAction(long actionId, IDictionary<string, object> data)
        {
            _actionService.UpdateAction(actionId, data);
        }

        /// <summary>
        /// Updates an asset.
        /// </summary>
        /// <param name="assetId">The 'parent' asset to update.</param>
        /// <param name="data">Field values to apply to the request.</param>
        public void UpdateAsset(string assetId, IDictionary<string, object> data)
        {
            var request = new RestRequest("assets/" + assetId,
                Method.PUT)
            {
                RequestFormat = DataFormat.Json
            };

            // Asset updates send the raw field dictionary with no wrapping body type.
            request.AddJsonBody(data);

            var response = ExecuteRequestHrefResponse(request,
                nameof(UpdateAsset));

            // A mismatch between the returned HREF ID and assetId is reported by CheckHrefId.
            CheckHrefId(response, assetId, nameof(UpdateAsset));
        }

        /// <summary>
        /// Updates an asset link.
        /// </summary>
        /// <param name="assetId">The 'parent' asset of the link to update.</param>
        /// <param name="relatedAssetId">The 'child' or related asset of the link to update.</param>
        /// <param name="data">Field values to apply to the request.</param>
        public void UpdateAssetLink(string assetId, string relatedAssetId, IDictionary<string, object> data)
        {
            var request = new RestRequest($"assets/{assetId}/asset-links/{relatedAssetId}",
                Method.PUT)
            {
                RequestFormat = DataFormat.Json
            };

            request.AddJsonBody(data);

            var response = ExecuteRequestHrefResponse(request,
                nameof(UpdateAssetLink));

            // As with creation, the HREF is matched against the related asset ID.
            CheckHrefId(response, relatedAssetId, nameof(UpdateAssetLink));
        }

        /// <summary>
        /// Updates a CI link.
        /// </summary>
        /// <param name="ciId">The 'parent' CI of the link to update.</param>
        /// <param name="childCiId">The 'child' CI of the link to update.</param>
        /// <param name="data">Field values to apply to the request.</param>
        public void UpdateCiLink(string ciId, string childCiId, IDictionary<string, object> data)
        {
            var request = new RestRequest($"configuration-items/{ciId}/item-links/{childCiId}",
                Method.PUT)
            {
                RequestFormat = DataFormat.Json
            };

            request.AddJsonBody(data);

            var response = ExecuteRequestHrefResponse(request,
                nameof(UpdateCiLink));

            // As with creation, the HREF is matched against the child CI ID.
            CheckHrefId(response, childCiId, nameof(UpdateCiLink));
        }

        /// <summary>
        /// Updates a request.
        /// </summary>
        /// <param name="requestNumber">The request number of the request to update.</param>
        /// <param name="data">Field values to apply to the request.</param>
        public void UpdateRequest(string requestNumber, IDictionary<string, object> data)
        {
            var request = new RestRequest("requests/" + requestNumber,
                Method.PUT)
            {
                RequestFormat = DataFormat.Json
            };

            // A plain update sends the fields unwrapped; close, suspend and resume use wrapper
            // bodies on the same PUT path.
            request.AddJsonBody(data);

            var response = ExecuteRequestHrefResponse(request, nameof(UpdateRequest));

            CheckHrefId(response, requestNumber, nameof(UpdateRequest));
        }
    }
}
