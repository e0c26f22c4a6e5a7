using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Evmeto.IntegrationLibrary.Salesforce.Extensions;
using Evmeto.IntegrationLibrary.Salesforce.Service.RestResponseData;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.Tooling;
using RestSharp;
using RestSharp.Serialization.Json;

namespace Evmeto.IntegrationLibrary.Salesforce.Service
{
    /// <summary>
    /// ISalesforceService over the REST API at Config.ServerUrl: each request carries the access
    /// token that SalesforceLoginService gets, and its answer is checked by its response type.
    /// </summary>
    public class SalesforceService : ISalesforceService
    {
        private readonly SalesforceLoginService _loginService;

        /// <summary>
        /// Logging is dropped unless a logger is given.
        /// </summary>
        public SalesforceService(SalesforceServiceConfig config) : this(config, new NullLogger())
        {
        }

        public SalesforceService(SalesforceServiceConfig config, ILogger logger)
        {
            Config = config;
            Logger = logger;
            // The login service shares this config, and the token it returns is attached to every
            // request.
            _loginService = new SalesforceLoginService(config, logger);
        }

        public SalesforceServiceConfig Config { get; }

        public ILogger Logger { get; }

        public string CreateRecord(string objectType, IDictionary<string, object> data)
        {
            return CreateRecord(objectType, new JsonSerializer().Serialize(data));
        }

        public string CreateRecord(string objectType, string jsonData)
        {
            return Execute<SObjectCreate>(JsonRequest(RestResource.SObject(objectType), Method.POST, jsonData)).Id;
        }

        public void DeleteRecord(string objectType, string id)
        {
            Execute<SObjectDelete>(new RestRequest(RestResource.SObjectId(objectType, id), Method.DELETE));
        }

        public ILimits GetLimits()
        {
            return Execute<Limits>(new RestRequest(RestResource.Limits, Method.GET));
        }

        public uint GetRecordCount(string referenceTo)
        {
            // Only TotalSize of the count query is read; its records are ignored.
            return Query<Dictionary<string, object>>(RestResource.Query(Encode(QueryBuilder.BuildRecordCountQuery(referenceTo)))).TotalSize;
        }

        public ObjectInfo GetObjectDetails(string objectType)
        {
            return Execute<SObjectDescribeData>(new RestRequest(RestResource.SObjectDescribe(objectType), Method.GET));
        }

        public ICollection<ObjectInfo> GetObjects()
        {
            return Execute<SObjectsData>(new RestRequest(RestResource.SObjects, Method.GET)).SObjects;
        }

        /// <summary>
        /// Follows nextRecordsUrl until the server says the result is done.
        /// </summary>
        public IEnumerable<IDictionary<string, object>> QueryRecords(string query)
        {
            var response = Query<Dictionary<string, object>>(RestResource.Query(Encode(query)));
            var records = new List<IDictionary<string, object>>(response.Records);
            // The loop ends when the server reports Done or gives no next URL. That URL is used as
            // the resource exactly as returned.
            while (!response.Done && !response.NextRecordsUrl.IsNullOrEmpty())
            {
                response = Query<Dictionary<string, object>>(response.NextRecordsUrl);
                records.AddRange(response.Records);
            }

            return records;
        }

        public void UpdateRecord(string objectType, string id, IDictionary<string, object> data)
        {
            Execute<SObjectUpdate>(JsonRequest(RestResource.SObjectId(objectType, id), Method.PATCH, new JsonSerializer().Serialize(data)));
        }

        /// <summary>
        /// The LookupFilter of the reference field, read through the Tooling API; null when the field
        /// has none.
        /// </summary>
        public LookupFilters GetLookupFilters(FieldInfo refField, ObjectInfo refFieldObj)
        {
            // SourceFieldDefinitionId is "Object.Field", for example "Account.ParentId".
            var soql = "SELECT Active, Metadata FROM LookupFilter WHERE SourceFieldDefinitionId = '{0}.{1}'".FormatWith(refFieldObj.Name, refField.Name);
            // Only the first matching record is returned.
            return Query<LookupFilters>(RestResource.ToolingQuery(Encode(soql))).Records.FirstOrDefault();
        }

        #region Implementation

        /// <summary>
        /// The whole SOQL text is escaped as one query value, spaces and quotes included.
        /// </summary>
        private static string Encode(string soql) => Uri.EscapeDataString(soql);

        private QueryResponse<T> Query<T>(string resource)
        {
            return Execute<QueryResponse<T>>(new RestRequest(resource, Method.GET));
        }

        private static RestRequest JsonRequest(string resource, Method method, string json)
        {
            var request = new RestRequest(resource, method);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            return request;
        }

        /// <summary>
        /// A transport failure, an error status (Salesforce answers with a list of errors), an
        /// unreadable answer or one that fails its own Check throws SalesforceServiceException. A refused token is
        /// forgotten, so the next request logs in again.
        /// </summary>
        private T Execute<T>(IRestRequest request) where T : class, IResponseData, new()
        {
            // The token is fetched on every request, so one cleared after a 401 is replaced on the
            // next call.
            request.AddHeader("Authorization", "Bearer " + _loginService.GetAccessToken().Value);
            Logger.LogInfo("Executing " + request.Method + " request for resource [" + request.Resource + "] ...");
            // A new RestClient for each request, built from ServerUrl.
            var response = new RestClient(new Uri(Config.ServerUrl)).Execute<T>(request);

            // No status means the server was not reached.
            if (response.StatusCode == 0)
            {
                throw new SalesforceServiceException("REST request error for resource [{0}]: {1}".FormatWith(request.Resource, response.ErrorMessage), response.ErrorException);
            }

            // The first error in the body is used, or, when the body has none, an error built from
            // the status code and description.
            if ((int)response.StatusCode >= 400)
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized) SessionManager.Instance.SetAccessToken(Config, null);
                var error = Errors(response).FirstOrDefault()
                            ?? new ResponseData { ErrorCode = ((int)response.StatusCode).ToString(), Message = response.StatusDescription };
                ErrorChecker.Check(error, request);
            }

            // Checked after the status, so an error reply reports the server's error before any
            // deserialization failure.
            if (response.ErrorException != null)
            {
                throw new SalesforceServiceException("REST request error for resource [{0}]: {1} Content: {2}".FormatWith(request.Resource, response.ErrorMessage, response.Content), response.ErrorException);
            }

            // An empty body, such as a reply to a delete, gives a new T that still goes through
            // its own Check.
            var data = response.Data ?? new T();
            data.Check(request);
            return data;
        }

        /// <summary>
        /// An unreadable error body gives an empty list, so the status code supplies the error.
        /// </summary>
        private static IList<ResponseData> Errors(IRestResponse response)
        {
            try
            {
                return new JsonDeserializer().Deserialize<List<ResponseData>>(response) ?? new List<ResponseData>();
            }
            catch (Exception)
            {
                return new List<ResponseData>();
            }
        }

        #endregion
    }
}
