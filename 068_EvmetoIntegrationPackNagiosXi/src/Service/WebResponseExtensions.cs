/*
 * Reads a web response body to the end as one string and returns an empty string when the response
 * has no stream; both the stream and the reader are disposed before returning.
 */
using System.IO;
using System.Net;

namespace Evmeto.IntegrationPack.NagiosXi.Service
{
    public static class WebResponseExtensions
    {
        public static string ReadResponseText(this WebResponse response)
        {
            var result = string.Empty;

            using (var responseStream = response.GetResponseStream())
            {
                if (responseStream == null)
                    return result;

                using (var textReader = new StreamReader(responseStream))
                {
                    result = textReader.ReadToEnd();
                }
            }

            return result;
        }
    }
}
