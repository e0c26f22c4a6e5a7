/*
 * Adds a fluent Flurl helper that sets the request's Content-Type to JSON with UTF-8, so clients
 * need not repeat the header text.
 */
using System.Net.Http;
using EnsureThat;
using Flurl.Http;
using Evmeto.Slack.Client.Request;

namespace Evmeto.Slack.Client.Kernel
{
    public static class RequestExtensions
    {
        public static IFlurlRequest WithJsonContentType(
            this IFlurlRequest request)
        {
            Ensure.Any.IsNotNull(request, nameof(request));
            
            return request.WithHeader("Content-Type", "application/json; charset=utf-8");
        }
    }
}
