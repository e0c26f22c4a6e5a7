/*
 * Captures the parts of an HttpListenerRequest that are later published, as plain values that stay
 * usable after the listener context is answered. Strings pass through Copy, which turns null into
 * an empty string and any other object into its ToString text. The body is read in full and the
 * query string is copied into a new collection.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;

namespace Evmeto.NetworkMessaging.Monitor
{
    public class MonitorResponse
    {
        public MonitorResponse(HttpListenerRequest request)
        {
            ContentEncoding = Copy(request.ContentEncoding.WebName);
            ContentLength = request.ContentLength64;
            ContentType = Copy(request.ContentType);
            HttpMethod = Copy(request.HttpMethod);
            Url = Copy(request.Url);
            RawUrl = Copy(request.RawUrl);
            IsAuthenticated = request.IsAuthenticated;
            IsSecureConnection = request.IsSecureConnection;
            IsLocal = request.IsLocal;
            UrlReferrer = Copy(request.UrlReferrer);
            UserHostAddress = Copy(request.UserHostAddress);
            UserHostName = Copy(request.UserHostName);
            // Reading the body consumes and disposes the request's input stream, so this is the
            // only place it can be read.
            EntityBody = request.ReadRequest();
            UserAgent = Copy(request.UserAgent);
            // Copies the entries into a new collection that DataSetBuilder later uses for query
            // values.
            QueryString = new NameValueCollection(request.QueryString);
        }

        public string AcceptTypes { get; set; }
        public string ContentEncoding { get; private set; }
        public long ContentLength { get; private set; }
        public string ContentType { get; private set; }
        public IEnumerable<Cookie> Cookies { get; private set; }
        public string EntityBody { get; private set; }
        public string HttpMethod { get; private set; }
        public bool IsAuthenticated { get; private set; }
        public bool IsLocal { get; private set; }
        public bool IsSecureConnection { get; private set; }
        public NameValueCollection QueryString { get; private set; }
        public string RawUrl { get; private set; }
        public string Url { get; private set; }
        public string UrlReferrer { get; private set; }
        public string UserAgent { get; private set; }
        public string UserHostAddress { get; private set; }
        public string UserHostName { get; private set; }

        private static string Copy<T>(T value) where T : class
        {
            // For example, a Uri becomes its string form and a null UrlReferrer becomes "".
            return value != null ? string.Copy(value.ToString()) : string.Empty;
        }
    }
}
