/*
 * Holds the ServiceNow connection settings that Orchestrator collects once and shares across
 * activities, as a thin wrapper over the integration library's config object. Every property reads
 * and writes straight through to ServiceConfig, so the wrapper keeps no state of its own, and the
 * same library object reaches both the REST client and the execute and design contexts.
 * Credentials, OAuth values, proxy settings, certificate handling and date and time formats all
 * live there. An implicit conversion hands out the wrapped object and rejects a null wrapper.
 */
using System;
using Evmeto.IntegrationLibrary.ServiceNow.Service;
using Evmeto.IntegrationPack.ServiceNow.Rest.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Activities
{
    [ActivityData("ServiceNow Configuration")]
    public class ServiceNowConfig
    {
        /// <summary>
        /// ServiceConfig is getter-only and set only here, so it is non-null for any constructed
        /// instance.
        /// </summary>
        public ServiceNowConfig()
        {
            ServiceConfig = new Evmeto.IntegrationLibrary.ServiceNow.Service.ServiceNowConfig();
        }

        [ActivityInput(Names.ServiceNowUrl)]
        public string ServiceNowUrl { get { return ServiceConfig.ServiceNowUrl; } set { ServiceConfig.ServiceNowUrl = value; } }

        [ActivityInput(Names.ServiceNowUser)]
        public string UserName { get { return ServiceConfig.UserName; } set { ServiceConfig.UserName = value; } }

        /// <summary>
        /// Marked password protected, like Client Secret and Proxy Password, so the host treats the
        /// value as secret.
        /// </summary>
        [ActivityInput(Names.ServiceNowPassword, PasswordProtected = true)]
        public string Password { get { return ServiceConfig.Password; } set { ServiceConfig.Password = value; } }

        [ActivityInput(Names.ClientId)]
        public string ClientId { get { return ServiceConfig.ClientId; } set { ServiceConfig.ClientId = value; } }
        
        [ActivityInput(Names.ClientSecret, PasswordProtected = true)]
        public string ClientSecret { get { return ServiceConfig.ClientSecret; } set { ServiceConfig.ClientSecret = value; } }

        /// <summary>
        /// Bound to the Access Token URL label, not the Authorization URL name, so the designer
        /// shows Access Token URL for this property.
        /// </summary>
        [ActivityInput(Names.AccessTokenUrl)]
        public string AuthorizationUrl { get { return ServiceConfig.AuthorizationUrl; } set { ServiceConfig.AuthorizationUrl = value; } }
        
        [ActivityInput(Names.RefreshToken)]
        public string RefreshToken { get { return ServiceConfig.RefreshToken; } set { ServiceConfig.RefreshToken = value; } }

        [ActivityInput(Names.ProxyServerUrl)]
        public string ProxyServerUrl { get { return ServiceConfig.ProxyServerUrl; } set { ServiceConfig.ProxyServerUrl = value; } }

        [ActivityInput(Names.ProxyUserName)]
        public string ProxyUserName { get { return ServiceConfig.ProxyUserName; } set { ServiceConfig.ProxyUserName = value; } }
        
        [ActivityInput(Names.ProxyPassword, PasswordProtected = true)]
        public string ProxyPassword { get { return ServiceConfig.ProxyPassword; } set { ServiceConfig.ProxyPassword = value; } }

        [ActivityInput(Names.ProxyDomain)]
        public string ProxyDomain { get { return ServiceConfig.ProxyDomain; } set { ServiceConfig.ProxyDomain = value; } }

        /// <summary>
        /// Defaults to false, leaving certificate validation on unless the user turns it off.
        /// </summary>
        [ActivityInput(Names.SkipCertificateValidation, Default = false)]
        public bool SkipCertificateValidation { get { return ServiceConfig.SkipCertificateValidation; } set { ServiceConfig.SkipCertificateValidation = value; } }

        /// <summary>
        /// The user picks one of five fixed patterns, and the chosen pattern string itself is what
        /// gets stored.
        /// </summary>
        [ActivityInput(Names.UserDateFormat, Options = "yyyy-MM-dd,MM-dd-yyyy,dd/MM/yyyy,dd-MM-yyyy,dd.MM.yyyy", Default = "yyyy-MM-dd")]
        public string UserDateFormat { get { return ServiceConfig.UserDateFormat; } set { ServiceConfig.UserDateFormat = value; } }

        /// <summary>
        /// The two options are a 24-hour pattern and a 12-hour pattern with an AM/PM marker,
        /// defaulting to the 24-hour one.
        /// </summary>
        [ActivityInput(Names.UserTimeFormat,  Options = "HH:mm:ss,hh:mm:ss tt", Default = "HH:mm:ss")]
        public string UserTimeFormat { get { return ServiceConfig.UserTimeFormat; } set { ServiceConfig.UserTimeFormat = value; } }

        /// <summary>
        /// A null wrapper makes config?.ServiceConfig null, so the ?? throws ArgumentNullException;
        /// otherwise the shared library object is returned.
        /// </summary>
        public static implicit operator Evmeto.IntegrationLibrary.ServiceNow.Service.ServiceNowConfig(ServiceNowConfig config)
        {
            var loginConfig = config?.ServiceConfig;

            return loginConfig ?? throw new ArgumentNullException(nameof(config));
        }

        public Evmeto.IntegrationLibrary.ServiceNow.Service.ServiceNowConfig ServiceConfig { get; }
    }
}
