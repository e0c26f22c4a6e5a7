/*
 * Wraps a WCF web-HTTP channel to the Spectrum REST service and forwards each operation to it.
 * Both constructors store the connection settings and then call InitializeService.
 * InitializeService chooses a binding from the URI scheme, applies process-wide
 * ServicePointManager and proxy settings, and creates the channel. It also opens an operation
 * context that adds Basic Authorization and XML Content-Type headers. UpdateAlarm does not use the
 * channel: it builds a PUT URL with the attributes in the query string, sends it with
 * HttpWebRequest, and deserializes the XML reply. Dispose disposes the channel.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Serialization;
using Evmeto.IntegrationPack.CA.Spectrum.Web;
using System.Net.Security;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain
{
    public class SpectrumProvider : ISpectrumProvider, IDisposable
    {
        /// <summary>
        /// Created once in InitializeService; every forwarding method except UpdateAlarm calls
        /// through it.
        /// </summary>
        private ISpectrumService _service;
        private bool _initialized = false;

        /// <summary>
        /// The callback is held in a static field so the reference comparison in
        /// ApplyCertificateValidation can recognize it across instances.
        /// </summary>
        private static readonly RemoteCertificateValidationCallback AcceptAnyCertificate =
            (sender, certification, chain, sslPolicyErrors) => true;

        /// <summary>
        /// Skipping validation installs the accept-all callback; validating takes it out again if it
        /// is still ours, so a later connection that validates is not left accepting any certificate.
        /// </summary>
        private void ApplyCertificateValidation()
        {
            if (SkipCertificateValidation)
            {
                ServicePointManager.ServerCertificateValidationCallback = AcceptAnyCertificate;
            }
            else if (ServicePointManager.ServerCertificateValidationCallback == AcceptAnyCertificate)
            {
                ServicePointManager.ServerCertificateValidationCallback = null;
            }
        }

        /// <summary>
        /// Proxy settings are applied only when proxyUri is non-null.
        /// </summary>
        public SpectrumProvider(Uri serverUri, string username, string password, 
            Uri proxyUri, string proxyUser, string proxyPassword, 
            string proxyDomain, bool skipCertificateValidation)
        {
            ServerUri = serverUri;
            Username = username;
            Password = password;

            ProxyUri = proxyUri;
            ProxyUser = proxyUser;
            ProxyPassword = proxyPassword;
            ProxyDomain = proxyDomain;

            SkipCertificateValidation = skipCertificateValidation;

            InitializeService();
        }

        /// <summary>
        /// This constructor leaves the proxy properties null, so no proxy is configured.
        /// </summary>
        public SpectrumProvider(Uri serverUri, string username, string password, bool skipCertificateValidation)
        {
            ServerUri = serverUri;
            Username = username;
            Password = password;

            SkipCertificateValidation = skipCertificateValidation;

            InitializeService();
        }

        private void InitializeService()
        {
            //Create binding based on Uri
            WebHttpBinding binding = null;

            // This setting is process-wide and applies to every later request made through
            // ServicePointManager, not only this provider's.
            ServicePointManager.Expect100Continue = false;

            // ServerUri must be http or https. Any other scheme leaves binding null, and setting
            // the credential type then throws.
            if (ServerUri.Scheme == Uri.UriSchemeHttp)
            {
                binding = new WebHttpBinding(WebHttpSecurityMode.None);
            }
            else if (ServerUri.Scheme == Uri.UriSchemeHttps)
            {
                // Runs before the channel is created, so the handshake uses the callback chosen
                // here.
                ApplyCertificateValidation();

                // The |= adds TLS 1.0 to 1.2 to the protocols already enabled in the process; it
                // removes none of them.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                binding = new WebHttpBinding(WebHttpSecurityMode.Transport);
            }

            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;

            // Responses larger than 3,276,800 bytes exceed the binding's quota and fail.
            binding.MaxReceivedMessageSize = 3276800;
            
            //Proxy configuration
            if (ProxyUri != null)
            {
                var proxyCredentials = new NetworkCredential(ProxyUser, ProxyPassword, ProxyDomain);
                // The proxy is set as the process-wide default web proxy, so other web requests in
                // the process also use it.
                WebRequest.DefaultWebProxy = new WebProxy(ProxyUri) {Credentials = proxyCredentials};
            }

            var endPoint = new EndpointAddress(ServerUri);
            var factory = new ChannelFactory<ISpectrumService>(binding, endPoint);
            factory.Endpoint.Behaviors.Add(new WebHttpBehavior());

            // Channel credentials are set only for https. Over http, authentication relies on the
            // Authorization header added below.
            if (ServerUri.Scheme == Uri.UriSchemeHttps)
            {
                //Set Username & Password for SSL
                ClientCredentials credentials = factory.Credentials;
                credentials.UserName.UserName = Username;
                credentials.UserName.Password = Password;
            }

            //Initialize service
            _service = factory.CreateChannel();
            var encodedCredentials = GetEncodedCredentials();

            // The scope makes this channel's operation context current on this thread. The headers
            // added next go out with calls made while that context is current.
            var ocs = new OperationContextScope((IContextChannel)_service);
            // Uses the Base64 "user:password" text from GetEncodedCredentials.
            WebOperationContext.Current.OutgoingRequest.Headers.Add("Authorization", "Basic " + encodedCredentials);
            WebOperationContext.Current.OutgoingRequest.Headers.Add("Content-Type", "application/xml; charset=UTF-8");
        }

        public Uri ServerUri { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }
        public Uri ProxyUri { get; private set; }
        public string ProxyUser { get; private set; }
        public string ProxyPassword { get; private set; }
        public string ProxyDomain { get; private set; }
        public bool SkipCertificateValidation { get; private set; }

        public void Dispose()
        {
            ((IDisposable)_service).Dispose();
        }

        public modelupdateresponselist SetIsManaged(string modelHandle, bool value)
        {
            return _service.SetIsManaged(modelHandle, value);
        }

        public eventresponselist CreateEvent(eventrequest eventRequest)
        {
            return _service.CreateEvent(eventRequest);
        }

        public modelresponselist GetModels(modelrequest modelRequest)
        {
           return _service.GetModels(modelRequest);
        }

        public alarmresponselist GetAlarms(alarmrequest alarmRequest)
        {
            return _service.GetAlarms(alarmRequest);
        }

        public alarmresponselist GetAlarmsByLink(string id, string start, string throttleSize)
        {
            return _service.GetAlarmsByLink(id, start, throttleSize);
        }

        public alarmupdateresponselist AcknowledgeAlarm(string alarmId, bool acknowledge)
        {
            return _service.AcknowledgeAlarm(alarmId, acknowledge);
        }

        public deletealarmresponse DeleteAlarm(string alarmId)
        {
            return _service.DeleteAlarm(alarmId);
        }

        public subscriptionresponse PostSubscription(subscriptionrequest subscriptionRequest)
        {
            return _service.PostSubscription(subscriptionRequest);
        }

        public notificationlist PullSubscription(string subscriptionId)
        {
            return _service.PullSubscription(subscriptionId);
        }

        public modelresponselist GetDevices()
        {
            return _service.GetDevices();
        }

        /// <summary>
        /// Each dictionary entry becomes an attr/val pair in the query string of a PUT to
        /// alarms/{alarmId}.
        /// </summary>
        public alarmupdateresponselist UpdateAlarm(string alarmId, Dictionary<string, string> attributes)
        {
            var sb = new StringBuilder();

            foreach (var attrib in attributes)
            {
                // Keys go into the URL unescaped, and values are escaped, with null sent as empty.
                // For example, {"k": "a b"} gives "attr=k&val=a%20b&", keeping the trailing
                // ampersand.
                sb.Append(String.Format("attr={0}&val={1}&", attrib.Key, Uri.EscapeDataString(attrib.Value ?? string.Empty)));
            }
            
            var serverUriString = ServerUri.ToString();
            if(!serverUriString.EndsWith("/") && !serverUriString.EndsWith("\\"))
            {
                serverUriString = serverUriString + "/";
            }

            var uri = String.Format("{0}alarms/{1}?{2}", serverUriString, alarmId, sb);

            if (ServerUri.Scheme == Uri.UriSchemeHttps)
            {
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                // This request bypasses the channel, so the protocol and certificate settings are
                // applied again at this point.
                ApplyCertificateValidation();
            }

            var request = (HttpWebRequest)HttpWebRequest.Create(uri);

            if (ProxyUri != null)
            {
                var proxyCredentials = new NetworkCredential(ProxyUser, ProxyPassword, ProxyDomain);
                // Here the proxy is set on this request only, unlike the process-wide default set
                // in InitializeService.
                request.Proxy = new WebProxy(ProxyUri) { Credentials = proxyCredentials };
            }

            request.Credentials = new NetworkCredential(Username, Password);
            request.Method = "PUT";

            // GetResponse throws a WebException when the server returns an error status.
            var response = (HttpWebResponse)request.GetResponse();
            var responseStream = response.GetResponseStream();

            if (responseStream != null)
            {
                var serializer = new XmlSerializer(typeof (alarmupdateresponselist));
                // The using disposes the response, and with it the stream, once deserialization
                // has finished.
                using (response)
                {
                    return serializer.Deserialize(responseStream) as alarmupdateresponselist;
                }
            }
            throw new Exception();
        }

        /// <summary>
        /// Builds the Basic scheme token: "a:b" is UTF-8 encoded and Base64 encoded to "YTpi".
        /// </summary>
        private string GetEncodedCredentials()
        {
            string mergedCredentials = string.Format("{0}:{1}", Username, Password);
            byte[] byteCredentials = UTF8Encoding.UTF8.GetBytes(mergedCredentials);
            return Convert.ToBase64String(byteCredentials);
        }
    }
}
