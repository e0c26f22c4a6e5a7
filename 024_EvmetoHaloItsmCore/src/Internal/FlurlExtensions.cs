/*
 * Builds query strings from attributed request objects and sends bearer-authenticated GET and
 * DELETE calls through Flurl. Callers pass a token factory that is awaited on every call, so each
 * request asks for its token again. The Url overloads just wrap the URL in a new FlurlRequest and
 * defer to the IFlurlRequest versions.
 */
namespace Evmeto.HaloItsm.Core.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Reflection;
    using System.Threading.Tasks;
    using Flurl;
    using Flurl.Http;
    using Evmeto.HaloItsm.Core.Models;

    internal static class FlurlExtensions
    {
        /// <summary>
        /// A null request leaves the URL untouched. The values returned by the Flurl calls below
        /// are discarded, so the result relies on those calls changing url itself, and that same
        /// instance is returned.
        /// </summary>
        public static Url AppendRequestParams(this Url url, ResourcesRequestBase request)
        {
            if (request == null)
            {
                return url;
            }

            // Only public instance properties are read, and only those carrying
            // QueryParamAttribute become parameters.
            var properties = request.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);

            foreach (var property in properties)
            {
                var customAttr = property.GetCustomAttribute<QueryParamAttribute>();

                if (customAttr == null)
                {
                    continue;
                }

                var propertyValue = property.GetValue(request);

                switch (propertyValue)
                {
                    case string propertyAsString:
                    {
                        // A blank or whitespace string is handled by the attribute's null
                        // handling. Under Remove, any existing parameter of that name is deleted.
                        // Under Ignore, the string is skipped. Under any other handling, it is
                        // still appended.
                        if (string.IsNullOrWhiteSpace(propertyAsString) && customAttr.NullValueHandling == NullValueHandling.Remove)
                        {
                            url.RemoveQueryParam(customAttr.Name);
                            continue;
                        }

                        if (!string.IsNullOrWhiteSpace(propertyAsString) || customAttr.NullValueHandling != NullValueHandling.Ignore)
                        {
                            url.AppendQueryParam(customAttr.Name, propertyAsString, customAttr.IsEncoded, customAttr.NullValueHandling);
                        }

                        continue;
                    }

                    // A list of strings becomes one comma-joined value, so ["a","b"] is sent as
                    // a,b.
                    case IEnumerable<string> propertyAsEnumerable:

                        url.AppendQueryParam(customAttr.Name, string.Join(",", propertyAsEnumerable), customAttr.IsEncoded, customAttr.NullValueHandling);
                        continue;
                }

                // Every other value lands here, including null, because a null matches neither
                // type pattern. It is appended as it is, and Flurl applies the attribute's null
                // handling.
                url.AppendQueryParam(customAttr.Name, propertyValue, customAttr.NullValueHandling);
            }

            return url;
        }

        public static async Task<IFlurlResponse> DeleteAsync(this IFlurlRequest request, Func<Task<string>> accessTokenFunc)
        {
            var token = await accessTokenFunc();

            // ResponseContentRead makes the call complete only after the whole response body has
            // been read.
            return await request.WithOAuthBearerToken(token).DeleteAsync(HttpCompletionOption.ResponseContentRead).ConfigureAwait(false);
        }

        public static Task<IFlurlResponse> DeleteAsync(this Url url, Func<Task<string>> accessTokenFunc) => new FlurlRequest(url).DeleteAsync(accessTokenFunc);

        public static async Task<T> GetJsonAsync<T>(this IFlurlRequest request, Func<Task<string>> accessTokenFunc)
        {
            var token = await accessTokenFunc();

            return await request.WithOAuthBearerToken(token).GetJsonAsync<T>(HttpCompletionOption.ResponseContentRead).ConfigureAwait(false);
        }

        public static Task<T> GetJsonAsync<T>(this Url url, Func<Task<string>> accessTokenFunc) => new FlurlRequest(url).GetJsonAsync<T>(accessTokenFunc);
    }
}
