using System;
using System.Threading.Tasks;
using Flurl.Http;
using Evmeto.Slack.Models;

namespace Evmeto.Slack.Client.Kernel
{
    internal abstract partial class SlackClientBase
    {
        /// <summary>
        /// The Web API's base address: SlackUrl unless the SLACK_API_URL environment variable
        /// names another (a stand-in on this machine, for example).
        /// </summary>
        private static string BaseUrl => Environment.GetEnvironmentVariable("SLACK_API_URL") ?? SlackUrl;

        /// <summary>
        /// Runs the call on the thread pool and blocks for its result. An HTTP failure surfaces as
        /// RateLimitException for 429 (with its Retry-After), else as RequestFailedException.
        /// </summary>
        protected static T Run<T>(Func<Task<T>> call)
        {
            try
            {
                return Task.Run(call).GetAwaiter().GetResult();
            }
            catch (FlurlHttpException e) when (e.StatusCode == TooManyRequests)
            {
                throw new RateLimitException(e);
            }
            catch (FlurlHttpException e)
            {
                throw new RequestFailedException(e);
            }
        }
    }
}
