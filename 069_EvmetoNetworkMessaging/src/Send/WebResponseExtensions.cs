/*
 * Reads a whole HTTP body into a string, either a client response or a listener request. It
 * decodes with StreamReader's default UTF-8 and byte-order-mark detection and disposes the stream
 * afterwards.
 */
using System.IO;
using System.Net;

namespace Evmeto.NetworkMessaging.Send
{
    public static class WebResponseExtensions
    {
        public static string ReadResponse(this WebResponse response)
        {
            using (var responseStream = response.GetResponseStream())
            {
                using (var reader = new StreamReader(responseStream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public static string ReadRequest(this HttpListenerRequest request)
        {
            using (var stream = request.InputStream)
            {
                using (var sr = new StreamReader(stream))
                {
                    return sr.ReadToEnd();
                }
            }
        }
    }
}
