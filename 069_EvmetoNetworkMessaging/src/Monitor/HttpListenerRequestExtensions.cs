/*
 * Reads an HTTP listener request's whole body as text. It returns an empty string when the request
 * declares no body, and the input stream is disposed after reading.
 */
using System.IO;
using System.Net;

namespace Evmeto.NetworkMessaging.Monitor
{
    public static class HttpListenerRequestExtensions
    {
        public static string ReadRequest(this HttpListenerRequest request)
        {
            if (!request.HasEntityBody)
            {
                return string.Empty;
            }

            using (Stream stream = request.InputStream)
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
