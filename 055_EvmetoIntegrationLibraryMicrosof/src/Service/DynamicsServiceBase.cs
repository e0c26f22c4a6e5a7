/*
 * Holds the configuration and logger that service classes share and owns the single
 * CrmServiceProxy they use. The proxy is built the first time OrgSvc is read. Building it first
 * enables TLS 1.2 when either configured URL is HTTPS, then takes ServiceUrl or falls back to
 * discovery, then connects. Dispose releases the proxy if one was created.
 */
using System;
using System.Net;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Extensions;
using Microsoft.Xrm.Sdk;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service
{
    public abstract class DynamicsServiceBase : IDisposable
    {
        private bool _isDisposed;

        private CrmServiceProxy _crmServiceProxy;

        protected DynamicsServiceConfig Config{ get; }

        protected DynamicsServiceBase(DynamicsServiceConfig config, ILogger logger)
        {
            Config = config;
            // Wraps the plain ILogger so that the proxy and discovery code can use ReportEx.
            Logger = new DynamicsServiceLogger(logger);
        }

        protected DynamicsServiceLogger Logger { get; }

        protected internal IOrganizationService OrgSvc
        {
            get
            {
                // Caches the proxy after the first successful creation; if creation throws,
                // nothing is stored and the next access tries again.
                return !IsValidCrmServiceProxy(_crmServiceProxy) ? _crmServiceProxy = CreateCrmServiceProxy() : _crmServiceProxy;
            }
        }

        private static bool IsValidCrmServiceProxy(CrmServiceProxy proxy)
        {
            // A non-null proxy counts as valid; its connection state is not checked again.
            return proxy != null;
        }

        private CrmServiceProxy CreateCrmServiceProxy()
        {
            // Must run before connecting, because the protocol setting affects the discovery and
            // organization calls that follow.
            ConfigureHttps(Config);
            var serviceUrl = GetOrgServiceUrl();
            return CrmServiceProxy.New(serviceUrl, Config, Logger);
        }

        private static void ConfigureHttps(DynamicsServiceConfig config)
        {
            if (!IsHttps(config)) return;
            // The |= operator adds TLS 1.2 to the enabled protocols without removing others; the
            // setting applies to the whole process.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        private static bool IsHttps(DynamicsServiceConfig config)
        {
            return Utils.IsHttps(config.DiscoveryServiceUrl) || Utils.IsHttps(config.ServiceUrl);
        }

        private string GetOrgServiceUrl()
        {
            string result;
            // An explicit ServiceUrl takes precedence, and discovery runs only when it is empty.
            if (Config.ServiceUrl.IsNullOrEmpty())
            {
                var discoverySvc = new DiscoverySvc(Config, Logger);
                result = discoverySvc.GetOrgServiceUrl();
            }
            else
            {
                result = Config.ServiceUrl;
            }

            // Guards the discovery path as well, so an empty URL never reaches
            // CrmServiceProxy.New.
            if (result.IsNullOrEmpty()) throw new DynamicsServiceException("Could not obtain web service URL");
            return result;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~DynamicsServiceBase()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The finalizer path returns here, so the proxy is released only by an explicit
            // Dispose.
            if (!disposing) return;
            if (_isDisposed) return;
            DisposeCrmServiceProxy();
            _isDisposed = true;
        }

        private void DisposeCrmServiceProxy()
        {
            if (_crmServiceProxy == null) return;

            try
            {
                // A throw here leaves _isDisposed false, so a later Dispose call retries.
                _crmServiceProxy.Dispose();
            }
            catch (Exception e)
            {
                throw Logger.ReportEx(e, Utils.ErrorMsg(e, "DisposeCrmServiceProxy"));
            }
        }
    }
}
