/*
 * Flurl extension helpers that check their arguments with EnsureThat before acting. One packs an
 * object into an input_data query parameter, one posts a UrlEncodedSlackRequest as form content,
 * and one adds a bearer Authorization header.
 */
using System.Threading.Tasks;
using EnsureThat;
using Flurl;
using Flurl.Http;
using Evmeto.Slack.Client.Request;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client
{
    internal static class UrlExtensions
    {
        public static Url SetInputDataQueryParam(this Url url, object inputData)
        {
            Ensure.Any.IsNotNull(url);
            Ensure.Any.IsNotNull(inputData);

            var inputDataSerialized = JsonConvert.SerializeObject(inputData);

            // Passing isEncoded false lets Flurl escape the JSON, and any existing input_data
            // value is replaced.
            return url.SetQueryParam("input_data", inputDataSerialized, isEncoded: false);
        }

        public static async Task<IFlurlResponse> PostUrlEncodedAsync(this IFlurlRequest request, UrlEncodedSlackRequest content)
        {
            Ensure.Any.IsNotNull(request);
            Ensure.Any.IsNotNull(content);

            return await request.PostUrlEncodedAsync(content.GetUrlEncodedContent());
        }

        public static IFlurlRequest WithAuthorizationHeader(this IFlurlRequest request, string authToken)
        {
            Ensure.Any.IsNotNull(request);
            Ensure.String.IsNotNullOrEmpty(authToken);

            // A token of xyz yields the header value "Bearer xyz"; an empty token throws before
            // the header is set.
            return request.WithHeader("Authorization", $"Bearer {authToken}");
        }
    }
}
