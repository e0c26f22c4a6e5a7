/*
 * HTTP access at the resource level: Get and GetAggregate read with query-string parameters,
 * Insert and Update send a JSON body, Delete takes only a resource, and UploadBytes and
 * DownloadBytes move raw bytes with an explicit content type. InsertImportSet and
 * IdentifyAndReconcile take a request body and return their own response types.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service
{
    public interface IRestClient
    {
        /// <summary>
        /// Set the request timeout
        /// </summary>
        /// <param name="value">Request timeout</param>
        void SetTimeout(TimeSpan value);

        ServiceNowConfig Configuration { get; }

        TableApiResponse Get(string resource, IDictionary<string, object> queryStringParams);

        AggregateApiResponse GetAggregate(string resource, IDictionary<string, object> queryStringParams);

        TableApiResponse Insert(string resource, IDictionary<string, object> queryStringParams, string json);

        TableApiResponse Update(string resource, IDictionary<string, object> queryStringParams, string json);

        TableApiResponse Delete(string resource);

        TableApiResponse UploadBytes(string resource, IDictionary<string, object> queryStringParams, string contentType, byte[] bytes);

        byte[] DownloadBytes(string resource, IDictionary<string, object> queryStringParams);

        InsertImportSetResponse InsertImportSet(string resource, string json);

        string IdentifyAndReconcile(string requestBody);
    }
}
