using System;
using System.Net;
using System.Net.Http;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Internal;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core
{
    /// <summary>
    /// The portal API at {PortalUrl}/api/v1 through one HTTP client that carries the Windows
    /// credentials, the proxy and the certificate setting; each resource client adds the
    /// authenticator's bearer token.
    /// </summary>
    public sealed class AutomationPortalService : IAutomationPortalService
    {
        private readonly IFlurlClient _client;

        public AutomationPortalService(AutomationPortalSettings settings, IAuthenticator authenticator)
        {
            Ensure.Any.IsNotNull(settings, nameof(settings));
            Ensure.Any.IsNotNull(authenticator, nameof(authenticator));

            var handler = new HttpClientHandler();
            // The process's Windows credentials take precedence; explicit credentials are set only
            // when a username is given, otherwise the handler sets none.
            if (settings.UseDefaultCredentials)
                handler.UseDefaultCredentials = true;
            else if (!string.IsNullOrEmpty(settings.Username))
                handler.Credentials = settings.Credentials;

            if (!string.IsNullOrWhiteSpace(settings.ProxyServerUrl))
            {
                handler.UseProxy = true;
                // The bypass list takes ';' or ',' as separators and drops empty entries, so
                // "a;;b,c" gives three hosts; a null list passes null.
                handler.Proxy = new WebProxy(settings.ProxyServerUrl, settings.ProxyServerBypassLocal, settings.ProxyBypassList?.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    UseDefaultCredentials = settings.ProxyUseDefaultCredentials,
                    Credentials = settings.ProxyUseDefaultCredentials ? null : new NetworkCredential(settings.ProxyServerUsername, settings.ProxyServerPassword)
                };
            }

            if (settings.DisableServerCertificateValidation)
                handler.ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) => true;

            // Trailing slashes are trimmed first, so "{PortalUrl}/" and "{PortalUrl}" both give
            // "{PortalUrl}/api/v1".
            _client = new FlurlClient(new HttpClient(handler), settings.PortalUrl.TrimEnd('/') + "/api/v1");
            // Raises the JSON nesting limit to 128 levels; deeper documents fail to read.
            _client.Settings.JsonSerializer = new NewtonsoftJsonSerializer(new JsonSerializerSettings { MaxDepth = 128 });

            // Every resource client shares this one HTTP client and authenticator, so disposing
            // the service ends them all.
            Requests = new AutomationRequestClient(_client, authenticator);
            Attachments = new RequestAttachmentClient(_client, authenticator);
            RequestHistory = new RequestHistoryClient(_client, authenticator);
            Services = new AutomationServiceClient(_client, authenticator);
            ServiceFolders = new ServiceFolderClient(_client, authenticator);
            Offerings = new AutomationOfferingClient(_client, authenticator);
        }

        public IAutomationRequestClient Requests { get; }
        public IRequestAttachmentClient Attachments { get; }
        public IRequestHistoryClient RequestHistory { get; }
        public IAutomationServiceClient Services { get; }
        public IServiceFolderClient ServiceFolders { get; }
        public IAutomationOfferingClient Offerings { get; }

        /// <summary>
        /// Disposes the shared client; the resource clients must not be used afterwards.
        /// </summary>
        public void Dispose() => _client.Dispose();
    }
}
