/*
 * Flurl extensions for building ServiceDesk Plus calls: one pair attaches a JSON-serialized object
 * as the input_data query parameter on a Url or a request, and the others add an Authorization
 * header or hand the request to an IAuthenticator.
 */
using EnsureThat;
using Flurl;
using Flurl.Http;
using Evmeto.ServiceDeskPlus.Interfaces;
using Newtonsoft.Json;

namespace Evmeto.ServiceDeskPlus.Core
{
    internal static class UrlExtensions
    {
        public static Url SetInputDataQueryParam(this Url url, object inputData)
        {
            Ensure.Any.IsNotNull(url, nameof(url));
            Ensure.Any.IsNotNull(inputData, nameof(inputData));

            var inputDataString = JsonConvert.SerializeObject(inputData);
            return url.SetQueryParam("input_data", inputDataString);
        }

        /// <summary>
        /// SetQueryParam replaces any existing input_data value, and Flurl URL-encodes the JSON
        /// text.
        /// </summary>
        public static IFlurlRequest SetInputDataQueryParam(this IFlurlRequest request, object inputData)
        {
            Ensure.Any.IsNotNull(request, nameof(request));
            Ensure.Any.IsNotNull(inputData, nameof(inputData));

            var inputDataString = JsonConvert.SerializeObject(inputData);
            return request.SetQueryParam("input_data", inputDataString);
        }

        /// <summary>
        /// The token is sent verbatim; no scheme prefix is added here.
        /// </summary>
        public static IFlurlRequest WithAuthorizationHeader(this IFlurlRequest request, string authToken)
        {
            Ensure.Any.IsNotNull(request, nameof(request));
            Ensure.String.IsNotNullOrEmpty(authToken, nameof(authToken));
            return request.WithHeader("Authorization", authToken);
        }

        /// <summary>
        /// Returns whatever the authenticator returns, so how credentials are attached is up to
        /// each IAuthenticator.
        /// </summary>
        public static IFlurlRequest WithAuthenticator(this IFlurlRequest request, IAuthenticator authenticator)
        {
            Ensure.Any.IsNotNull(request, nameof(request));
            Ensure.Any.IsNotNull(authenticator, nameof(authenticator));
            return authenticator.Authenticate(request);
        }
    }
}
