/*
 * Adapts a CustomSendRequest configuration and the data bus into the values RequestSender needs.
 * Most properties read or translate configuration fields on each access. ClientCertificate,
 * IgnoreCertificateErrors and SecurityProtocols are settable and start as empty, false and null.
 * The body is generated on demand through CustomMessageWriter, once for sending and again for
 * error text and publishing. PublishResponse writes the response text and request and response
 * details back to the data bus.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net.Security;
using System.Security.Principal;
using System.Text;
using Evmeto.NetworkMessaging.Configuration;
using Evmeto.NetworkMessaging.Publish;

namespace Evmeto.NetworkMessaging.Send
{
    public class SendContext
    {
        private readonly IDataBus _dataBus;
        private readonly CustomSendRequest _sendConfig;

        public SendContext(CustomSendRequest sendConfig, IDataBus dataBus)
        {
            _sendConfig = sendConfig;
            _dataBus = dataBus;

            ClientCertificate = string.Empty;
            IgnoreCertificateErrors = false;
        }

        /// <summary>
        /// Values other than Requested and Required fall back to MutualAuthRequested.
        /// </summary>
        public AuthenticationLevel AuthenticationLevel
        {
            get
            {
                switch (_sendConfig.AuthenticationLevel)
                {
                    case RequestAuthenticationLevel.Requested: return AuthenticationLevel.MutualAuthRequested;
                    case RequestAuthenticationLevel.Required: return AuthenticationLevel.MutualAuthRequired;
                    default: return AuthenticationLevel.MutualAuthRequested;
                }
            }
        }

        public string ClientCertificate { get; set; }

        public string ContentType
        {
            get
            {
                return _sendConfig.ContentType;
            }
        }

        public bool EnableCookies
        {
            get
            {
                return YesNoType.Yes == _sendConfig.CookiesEnabled;
            }
        }

        /// <summary>
        /// A new formatter is built on each read, so the headers reflect the data bus at the moment
        /// RequestSender asks for them.
        /// </summary>
        public NameValueCollection Headers
        {
            get
            {
                var formatter = new CustomHeaderFormatter(_dataBus);
                return formatter.GetHeaders(_sendConfig);
            }
        }
        
        public bool IgnoreCertificateErrors { get; set; }

        public TokenImpersonationLevel ImpersonationLevel
        {
            get
            {
                // Each configured level maps one to one onto TokenImpersonationLevel; anything
                // else becomes Anonymous.
                switch (_sendConfig.ImpersonationLevel)
                {
                    case RequestImpersonationLevel.None: return TokenImpersonationLevel.None;
                    case RequestImpersonationLevel.Anonymous: return TokenImpersonationLevel.Anonymous;
                    case RequestImpersonationLevel.Identification: return TokenImpersonationLevel.Identification;
                    case RequestImpersonationLevel.Impersonation: return TokenImpersonationLevel.Impersonation;
                    case RequestImpersonationLevel.Delegation: return TokenImpersonationLevel.Delegation;

                    default: return TokenImpersonationLevel.Anonymous;
                }
            }
        }

        public string MediaType
        {
            get
            {
                // Only POST requests carry a media type; every other method gets null.
                return RequestMethod.Post != Method ? null : _sendConfig.MessageTemplate.MediaType;
            }
        }

        public RequestMethod Method
        {
            get
            {
                return _sendConfig.Method;
            }
        }

        public string SecurityProtocols { get; set; }
        
        public int Timeout
        {
            get
            {
                return _sendConfig.Timeout;
            }
        }

        public string UserAgent
        {
            get
            {
                return _sendConfig.UserAgent;
            }
        }

        public Uri GetAbsoluteUri(Uri baseUri)
        {
            // Combines the base URI with configuration and data-bus values; RequestSender wraps
            // any exception thrown here.
            var uriBuilder = new CustomUriBuilder(baseUri, _sendConfig, _dataBus);
            return uriBuilder.Uri;
        }

        public byte[] GetBody()
        {
            using (var stream = new MemoryStream())
            {
                var writer = new CustomMessageWriter(_sendConfig, _dataBus);
                // The writer emits UTF-8, so the bytes are converted to the template's encoding
                // afterwards, e.g. "é" is C3 A9 in UTF-8 and becomes the single byte E9 for
                // ISO-8859-1. Encoding.GetEncoding throws for an unknown name.
                writer.Write(stream);

                Logger.Instance.LogInfo("Encoding message body using " + _sendConfig.MessageTemplate.Encoding);
                var encoding = Encoding.GetEncoding(_sendConfig.MessageTemplate.Encoding);
                return Encoding.Convert(Encoding.UTF8, encoding, stream.ToArray());
            }
        }

        public string GetBodyText()
        {
            // GET sends no body, so no template is run and the text is empty.
            if (RequestMethod.Get == Method)
            {
                return string.Empty;
            }
            
            // Runs the template again instead of reusing GetBody's bytes; this is the text before
            // conversion to the target encoding.
            var stringBuilder = new StringBuilder();
            using (var writer = new StringWriter(stringBuilder))
            {
                var bodyWriter = new CustomMessageWriter(_sendConfig, _dataBus);
                bodyWriter.Write(writer);
            }
            return stringBuilder.ToString();
        }

        public void PublishResponse(Uri uri, System.Net.HttpWebResponse httWebResponse)
        {
            var outputPublisher = new CustomOutputPublisher(_sendConfig.Outputs, _dataBus);

            // The response stream is read only once, and the text is reused for both the
            // configured outputs and "Response Text".
            var text = httWebResponse.ReadResponse();
            outputPublisher.Publish(text);

            // These fixed output names are published after the configured outputs.
            _dataBus.Publish("Request URL", uri.AbsoluteUri);
            _dataBus.Publish("Query", uri.Query);
            _dataBus.Publish("Path", uri.AbsolutePath);
            _dataBus.Publish("Message Body", GetBodyText());

            _dataBus.Publish("Http Method", httWebResponse.Method);
            _dataBus.Publish("Content Type", httWebResponse.ContentType);
            _dataBus.Publish("Content Encoding", httWebResponse.ContentEncoding);
            _dataBus.Publish("Content Length", httWebResponse.ContentLength);
            _dataBus.Publish("Response Uri", httWebResponse.ResponseUri == null ? string.Empty : httWebResponse.ResponseUri.ToString());
            _dataBus.Publish("Server", httWebResponse.Server);
            _dataBus.Publish("Status Code", httWebResponse.StatusCode);
            _dataBus.Publish("Status Description", httWebResponse.StatusDescription);
            _dataBus.Publish("Response Text", text);
        }
    }
}
