/*
 * Base for Jira providers that passes requests to a shared JiraManager's Get method, parses raw
 * JSON text into Newtonsoft arrays or objects, and gathers paged search results into one list.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain
{
    public class JiraProviderBase
    {
        protected JiraManager Manager { get; set; }

        protected TResponse Get<TResponse>(string url, string body = null) where TResponse : class
        {
            return Manager.Get<TResponse>(url, body);
        }

        protected IList<TResult> GetResources<TResult>(string url)
        {
            return Manager.Get<List<TResult>>(url, null);
        }

        protected JArray ParseStringToJArray(string response)
        {
            // Null or empty text yields null rather than throwing, so callers must check the
            // result.
            if (string.IsNullOrEmpty(response))
            {
                return null;
            }

            return JArray.Parse(response);
        }

        protected JObject ParseStringToJObject(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                return null;
            }

            return JObject.Parse(response);
        }

        protected IList<TResult> SearchResources<TResult>(string url)
        {
            var resources = new List<TResult>();

            // get first response
            var response = Get<SearchResponse<TResult>>(url);
            resources.AddRange(response.Values);
            
            // The offset grows by each page's MaxResults; with 50 per page, later requests use
            // startAt=50, then 100, until IsLast is true.
            var nextPtr = response.MaxResults;

            // iterate through request if result is paged
            while (!response.IsLast)
            {
                // The query is appended with '?', so url must not already carry a query string.
                response = Get<SearchResponse<TResult>>($"{url}?startAt={nextPtr}");
                resources.AddRange(response.Values);
                nextPtr += response.MaxResults;
            }
            
            return resources;
        }
    }
}
