/*
 * Shared base for the Slack clients. It checks and stores the token, configures Flurl's JSON
 * serializer, and gives subclasses request starters that add a method name as a path segment along
 * with the bearer token. CreateJsonRequest also sets the JSON content type.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using EnsureThat;
using Flurl;
using Flurl.Http;
using Flurl.Http.Configuration;
using Evmeto.Slack.Client.Response;

namespace Evmeto.Slack.Client.Kernel
{
    internal abstract partial class SlackClientBase
    {
        private const string SlackUrl = "https://slack.com/api";
        private const int TooManyRequests = 429;

        private readonly string _token;

        protected SlackClientBase(string token)
        {
            _token = Ensure.String.IsNotNullOrEmpty(token, nameof(token));

            // FlurlHttp.Configure changes process-wide Flurl settings, so each client that is
            // constructed sets them again for all calls, and the serializer is also used to read
            // replies. With DefaultValueHandling.Ignore, a property set to 0 or false is left out
            // of a request body.
            FlurlHttp.Configure(settings =>
            {
                var jsonSettings = new Newtonsoft.Json.JsonSerializerSettings
                {
                    NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,

                    // Don't write null out,
                    DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore,
                };
                settings.JsonSerializer = new NewtonsoftJsonSerializer(jsonSettings);
                settings.AfterCall = AfterCall;
            });
        }

        protected IFlurlRequest CreateJsonRequest(string methodName)
            => WithMethod(methodName).WithHeader("Content-Type", "application/json; charset=utf-8");

        /// <summary>
        /// For example, "chat.delete" becomes a path segment after BaseUrl, and the Authorization
        /// header carries the token as a bearer token.
        /// </summary>
        protected IFlurlRequest WithMethod(string methodName)
            => BaseUrl.AppendPathSegment(methodName).WithOAuthBearerToken(_token);

        /// <summary>
        /// Runs after each Flurl call and writes the HTTP status code to Trace.
        /// </summary>
        private static void AfterCall(FlurlCall call)
        {
            System.Diagnostics.Trace.WriteLine($"Status: {call.HttpResponseMessage.StatusCode}");
        }
    }
}
