/*
 * Extensions on Flurl requests and exceptions. They send a DELETE with a JSON body, turn a failed
 * call's response into readable error text, and translate ListOptions into query parameters for
 * list calls.
 */
using Evmeto.AutomationPortal.Core.Internal.Extensions;
using EnsureThat;
using Flurl;
using Flurl.Http;
using Flurl.Http.Content;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Evmeto.AutomationPortal.Core.Internal
{
    public static class RequestHelpers
    {
        public static Task<IFlurlResponse> DeleteJsonAsync(this IFlurlRequest request, object data, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead)
        {
            // A client is attached before Settings is read, so the serializer comes from that
            // client's settings.
            request.EnsureClient();
            var content = new CapturedJsonContent(request.Settings.JsonSerializer.Serialize(data));
            return request.SendAsync(HttpMethod.Delete, content, completionOption);
        }

        public static async Task<string> GetErrorMessage(this FlurlHttpException source)
        {
            ErrorResponse content;
            try
            {
                content = await source.GetResponseJsonAsync<ErrorResponse>().ConfigureAwait(false);
            }
            catch (Exception)
            {
                // A body that is not JSON (a proxy's error page) falls back to the exception message.
                content = null;
            }

            // Messages are joined one per line. A parsed reply with no messages yields an empty
            // string, not the exception message.
            return content == null ? source.Message : string.Join(Environment.NewLine, content.ErrorMessages);
        }


        public static IFlurlRequest WithListOptions(this IFlurlRequest source, ListOptions options = null)
        {
            Ensure.That(source, nameof(source)).IsNotNull();

            if (options == null)
                return source;

            // NullValueHandling.Remove drops a parameter whose value is null, so an unset limit or
            // filter adds nothing to the URL.
            source.SetQueryParam("limit", options.Limit, NullValueHandling.Remove);

            foreach (var (key, value) in options.Filters)
                source.SetQueryParam(key, value, NullValueHandling.Remove);

            // A false ActiveOnly sends no filter at all rather than filter.active.eq=false.
            if (options.ActiveOnly)
                source.SetQueryParam("filter.active.eq", true, NullValueHandling.Remove);

            // Without OrderBy no sort parameter is sent, and Descending has no effect.
            if (string.IsNullOrEmpty(options.OrderBy))
                return source;

            var sortOrder = options.Descending ? "desc" : "asc";
            // With OrderBy "name" and Descending set, this gives sort=name desc. isEncoded false
            // lets Flurl encode the space.
            source.SetQueryParam("sort", $"{options.OrderBy} {sortOrder}", isEncoded: false, NullValueHandling.Remove);

            return source;
        }
    }
}
