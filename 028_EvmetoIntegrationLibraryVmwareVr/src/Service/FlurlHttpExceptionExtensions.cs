/*
 * Reads the body of the HTTP response behind a failed Flurl call as a string, blocking until it is
 * read, and returns null when there is no response or reading throws.
 */
using Flurl.Http;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Service
{
    public static class FlurlHttpExceptionExtensions
    {
        /// <summary>
        /// Extracts string content from Flurl response
        /// </summary>
        public static string GetResponseContent(this FlurlHttpException ex)
        {
            try
            {
                return ex?.Call?.Response?.ResponseMessage?.Content?.ReadAsStringAsync()
                    .GetAwaiter().GetResult();
            }
            catch
            {
                return null;
            }
        }
    }
}
