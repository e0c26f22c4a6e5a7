/*
 * Sends one HTTP request built from a SendContext and publishes its response. Send resolves the
 * URI and adds any requested TLS protocols process-wide. It then configures a fresh HttpWebRequest
 * in a fixed order: core settings, cookies, headers, certificates and, for non-GET methods, the
 * body, before reading the response. HTTP errors are reported with the server's response text and
 * rethrown as an ApplicationException carrying the URI and body. The certificate callback is
 * cleared afterwards whether or not the send succeeded.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Evmeto.NetworkMessaging.Send
{
    public class RequestSender
    {
        /// <summary>
        /// Static, so when cookies are enabled every sender in the process shares one container,
        /// and cookies set by one response go out on later requests.
        /// </summary>
        public static readonly CookieContainer Cookies = new CookieContainer();
        
        private readonly SendContext _context;
        private HttpWebRequest _webRequest;

        public RequestSender(Uri baseUri, ICredentials credentials, SendContext context)
        {
            BaseUri = baseUri;
            Credentials = credentials;

            _context = context;
        }

        public Uri BaseUri { get; }
        public ICredentials Credentials { get; }

        public void Send()
        {
            Logger.Instance.LogInfo("Sending HTTP request ...");

            // Resolved outside the try, so a URI failure is thrown before any request exists and
            // the cleanup does not run.
            var uri = GetAbsoluteUri();
            try
            {
                // InitializeWebRequest must come before the steps after it, which all use
                // _webRequest. The body is written last because headers and ContentLength cannot
                // change once the request stream is open.
                AddSecurityProtocols();
                InitializeWebRequest(uri, Credentials);
                InitializeCookies();
                InitializeCustomHeaders();
                InitializeCertificates();
                InitializeRequestStream();

                GetWebResponse();
            }
            catch (WebException w)
            {
                HandleWebException(w);
                // The message includes the body text, produced again through the template; for GET
                // it is empty.
                throw new ApplicationException($"Exception: {w.Message}, Request URI: {uri}, Message Body: {_context.GetBodyText()}");
            }
            finally
            {
                Cleanup();
            }
        }

        private Uri GetAbsoluteUri()
        {
            try
            {
                return _context.GetAbsoluteUri(BaseUri);
            }
            catch(Exception e)
            {
                throw new ApplicationException("Failed to format request URI. " + e.Message);
            }
        }

        private void AddSecurityProtocols()
        {
            // Names are comma-separated and matched case-insensitively, e.g. "tls12, Tls11" adds
            // Tls12 and Tls11, and unknown names are skipped. Protocols are only ORed into the
            // global ServicePointManager setting, never removed, so they stay on for later
            // requests in the process.
            var protocolNames = _context.SecurityProtocols?.Split(',').Select(x => x.Trim()).ToArray();
            
            if (protocolNames == null || protocolNames.Length <= 0)
            {
                return;
            }

            foreach (var protocolName in protocolNames)
            {
                if (Enum.TryParse(protocolName, true, out SecurityProtocolType protocolType))
                {
                    ServicePointManager.SecurityProtocol |= protocolType;
                }
            }
        }

        private void Cleanup()
        {
            if (_webRequest != null)
            {
                _webRequest.ServerCertificateValidationCallback = null;
            }
        }

        private void GetWebResponse()
        {
            Logger.Instance.LogInfo("Reading response stream ...");
            using(var httpWebResponse = (HttpWebResponse)_webRequest.GetResponse())
            {
                _context.PublishResponse(_webRequest.RequestUri, httpWebResponse);
            }
        }

        private static void HandleWebException(WebException e)
        {
            // Only protocol errors that carry an HTTP response, meaning the server answered with
            // an error status, are reported; timeouts and connection failures go straight to the
            // rethrow.
            if (WebExceptionStatus.ProtocolError != e.Status ||
                !(e.Response is HttpWebResponse))
            {
                return;
            }

            using(var response = (HttpWebResponse)e.Response)
            {
                Logger.Instance.ReportError(response.StatusDescription, e.Response.ReadResponse());
            }
        }

        private void InitializeCertificates()
        {
            Logger.Instance.LogInfo("Initializing SSL certificates.");
            // The callback accepts a certificate when IgnoreCertificateErrors is set or the chain
            // had no policy errors. ClientCertificate is a file path loaded with
            // CreateFromCertFile.
            _webRequest.ServerCertificateValidationCallback = ValidateCertificate;
            if (!string.IsNullOrEmpty(_context.ClientCertificate))
            {
                var certificate = X509Certificate.CreateFromCertFile(_context.ClientCertificate);
                _webRequest.ClientCertificates.Add(certificate);
            }
        }

        private void InitializeCookies()
        {
            var status = _context.EnableCookies
                    ? "Support for cookies is enabled"
                    : "Support for cookies is disabled";

            Logger.Instance.LogInfo(status);
            // A null container turns cookie handling off for this request.
            _webRequest.CookieContainer = _context.EnableCookies
                    ? Cookies
                    : null;
        }

        private void InitializeCustomHeaders()
        {
            Logger.Instance.LogInfo("Initializing custom headers ...");
            _webRequest.Headers.Add(_context.Headers);
        }

        private void InitializeRequestStream()
        {
            if(_context.Method == Configuration.RequestMethod.Get)
            {
                return;
            }
            
            Logger.Instance.LogInfo("Writing data to request stream ...");
            
            var bytes = _context.GetBody();

            // ContentLength is the encoded byte count and must be set before the request stream is
            // opened.
            _webRequest.ContentLength = bytes.Length;

            using(var requestStream = _webRequest.GetRequestStream())
            {
                requestStream.Write(bytes, 0, bytes.Length);
            }
        }
         
        private void InitializeWebRequest(Uri uri, ICredentials credentials)
        {
            Logger.Instance.LogInfo("Initializing web request ...");
            _webRequest = (HttpWebRequest)WebRequest.Create(uri);

            _webRequest.Credentials = credentials;
            _webRequest.AuthenticationLevel = _context.AuthenticationLevel;
            _webRequest.ContentType = _context.ContentType;
            _webRequest.ImpersonationLevel = _context.ImpersonationLevel;
            // The upper-cased enum name becomes the HTTP verb, e.g. Post gives "POST".
            _webRequest.Method = _context.Method.ToString().ToUpper();
            _webRequest.Timeout = _context.Timeout;
            _webRequest.UserAgent = _context.UserAgent;
            _webRequest.MediaType = _context.MediaType;
            _webRequest.AllowAutoRedirect = true;
            // Each request uses HTTP/1.0 without keep-alive. Expect100Continue is off, so the body
            // is sent without waiting for a 100 Continue reply.
            _webRequest.KeepAlive = false;
            _webRequest.PreAuthenticate = true;
            _webRequest.ProtocolVersion = HttpVersion.Version10;
            _webRequest.ServicePoint.Expect100Continue = false;
        }

        private bool ValidateCertificate(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors errors)
        {
            return _context.IgnoreCertificateErrors || errors == SslPolicyErrors.None;
        }
    }
}
