/*
 * Hands out ServiceNow web service clients, each cached by its table, view or scripted service
 * name and built at most once per factory instance. Each client needs a proxy assembly at
 * WorkingDirectory/Domain/<name>.dll. If that file exists it is loaded; otherwise the assembly is
 * generated from a WSDL by WebServiceFactory. Table and view clients take their WSDL and endpoint
 * from ServiceNowUriBuilder, while scripted services use the WSDL carried by the SystemWebService
 * and a "<name>.do?SOAP" endpoint. The constructor also changes process-wide TLS and default proxy
 * settings, and disposing the factory disposes every cached client.
 */
using Evmeto.IntegrationPack.ServiceNow.Activities;
using Evmeto.IntegrationPack.ServiceNow.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Creates and caches the web service clients for tables, views and scripted web services.
    /// </summary>
    public class ServiceNowClientFactory : IServiceNowClientFactory, IDisposable
    {
        private readonly ServiceNowOptions _configuration;
        /// <summary>
        /// Shared by table/view and scripted clients and keyed by name alone. displayValue is not
        /// part of the key, so the first request for a name fixes the displayValue used for all
        /// later requests.
        /// </summary>
        private readonly Dictionary<string, ServiceNowClientBase> _clients = new Dictionary<string, ServiceNowClientBase>();

        public ServiceNowClientFactory(ServiceNowOptions configuration)
        {
            // ORs Tls12 into the process-wide setting, so protocols that are already enabled stay
            // enabled; this affects every request in the process, not only this factory's.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

            _configuration = configuration;
            // Must come after _configuration is assigned, because it reads the proxy settings from
            // it.
            InitDefaultWebProxy();
        }

        public IAttachmentClient GetSystemAttachments()
        {
            var baseClient = GetTableOrViewClient("sys_attachment");
            return new AttachmentClient(baseClient);
        }

        public AttachmentDocClient GetAttachmentDocs()
        {
            var baseClient = GetTableOrViewClient("sys_attachment_doc");
            return new AttachmentDocClient(baseClient);
        }

        public ISystemObjectsClient GetSystemObjects()
        {
            // The only fixed table requested with displayValue false; every other getter here uses
            // the default of true.
            var baseClient = GetTableOrViewClient("sys_db_object", false);
            return new SystemObjectsClient(baseClient);
        }

        public ISystemDictionaryClient GetSystemDictionary()
        {
            var baseClient = GetTableOrViewClient("sys_dictionary");
            return new SystemDictionaryClient(baseClient);
        }

        public ISystemDocumentationClient GetSystemDocumentation()
        {
            var baseClient = GetTableOrViewClient("sys_documentation");
            return new SystemDocumentationClient(baseClient);
        }

        public ISystemChoiceClient GetSystemChoices()
        {
            var baseClient = GetTableOrViewClient("sys_choice");
            return new SystemChoiceClient(baseClient);
        }

        public ISystemPropertiesClient GetSystemProperties()
        {
            var baseClient = GetTableOrViewClient("sys_properties");
            return new SystemPropertiesClient(baseClient);
        }

        public ISystemWebServicesClient GetSystemWebServices()
        {
            var baseClient = GetTableOrViewClient("sys_web_service");
            return new SystemWebServicesClient(baseClient);
        }

        public ISystemWebServiceParametersClient GetSystemWebServicesInputParameters()
        {
            var baseClient = GetTableOrViewClient("sys_web_service_input");
            return new SystemWebServiceParametersClient(baseClient);
        }

        /// <summary>
        /// Uses the same client type as the input parameters, but it is cached separately under its
        /// own table name.
        /// </summary>
        public ISystemWebServiceParametersClient GetSystemWebServicesOutputParameters()
        {
            var baseClient = GetTableOrViewClient("sys_web_service_output");
            return new SystemWebServiceParametersClient(baseClient);
        }

        public ISystemUsersClient GetSystemUsersService()
        {
            var baseClient = GetTableOrViewClient("sys_user");
            return new SystemUsersClient(baseClient);
        }

        public ISystemTransformEntryClient GetTransformEntryClient()
        {
            var baseClient = GetTableOrViewClient("sys_transform_entry");
            return new SystemTransformEntryClient(baseClient);
        }

        public ISystemTransformMapClient GetTransformMapClient()
        {
            var baseClient = GetTableOrViewClient("sys_transform_map");
            return new SystemTransformMapClient(baseClient);
        }

        public IDirectWebServiceClient GetTableOrViewClient(string systemName, bool displayValue = true)
        {
            // Example: the first call for "sys_user" creates a client and stores it; a second call
            // returns that same instance, even if it passes a different displayValue.
            if (!_clients.TryGetValue(systemName, out var baseClient))
            {
                baseClient = CreateTableOrViewClient(systemName, displayValue);
                _clients.Add(systemName, baseClient);
            }

            // The cast depends on the entry under this name having been created as a table/view
            // client, since scripted clients live in the same dictionary.
            return (IDirectWebServiceClient)baseClient;
        }

        public IScriptedWebServiceClient GetSystemWebServiceClient(SystemWebService webService)
        {
            // Cached by webService.Name; later calls with the same name return the first client
            // and ignore any changed Wsdl.
            if (!_clients.TryGetValue(webService.Name, out var baseClient))
            {
                baseClient = CreateScriptedWebServiceClient(webService);
                _clients.Add(webService.Name, baseClient);
            }

            return (IScriptedWebServiceClient)baseClient;
        }

        private ScriptedWebServiceClient CreateScriptedWebServiceClient(SystemWebService webService)
        {
            Assembly webServiceAssembly;
            // A null Domain becomes empty so Path.Combine skips that segment. Example:
            // WorkingDirectory "C:\w", Domain null and name "incident" give "C:\w\incident.dll".
            var domain = _configuration.Domain ?? string.Empty;

            var assemblyPath = Path.Combine(_configuration.WorkingDirectory, domain, webService.Name + ".dll");
            if (!TryLoadAssemblyFromFile(assemblyPath, out webServiceAssembly))
            {
                // Uses the WSDL stored on the web service record rather than a URI from
                // ServiceNowUriBuilder, and turns tracing on.
                webServiceAssembly = BuildWebServiceAssembly(webService.Wsdl, assemblyPath, true);
            }

            // Keeps the scheme, host and port of WebServiceUri but replaces its path and query.
            var endpointUri = new UriBuilder(_configuration.WebServiceUri) { Path = webService.Name + ".do", Query = "SOAP" };

            // 120000 ms is a two-minute timeout; unlike table clients, no WS-Security or
            // certificate settings are passed here.
            var client = new ScriptedWebServiceClient(webService, endpointUri.Uri, webServiceAssembly)
            {
                Credentials = _configuration.Credentials,
                Timeout = 120000
            };

            return client;
        }

        private DirectWebServiceClient CreateTableOrViewClient(string systemName, bool displayValue = true)
        {
            Assembly webServiceAssembly;
            var domain = _configuration.Domain ?? string.Empty;

            var assemblyPath = Path.Combine(_configuration.WorkingDirectory, domain, systemName + ".dll");
            if (!TryLoadAssemblyFromFile(assemblyPath, out webServiceAssembly))
            { 
                // Reached only when no cached dll exists on disk; the generated assembly is
                // written to assemblyPath, so later runs load it from there.
                var wsdlUri = ServiceNowUriBuilder.GetWsdlUri(_configuration.WebServiceUri, systemName, true);
                webServiceAssembly = BuildWebServiceAssembly(wsdlUri, assemblyPath);
            }

            var endpointUri = ServiceNowUriBuilder.GetEndpointUri(_configuration.WebServiceUri, systemName, displayValue);

            var client = new DirectWebServiceClient(endpointUri, systemName, webServiceAssembly)
            {
                Credentials = _configuration.Credentials,
                Timeout = 120000,
                WsSecurity = _configuration.WsSecurityOptions,
                CertificatePath = _configuration.CertificatePath,
                CertificatePassword = _configuration.CertificatePassword
            };

            return client;
        }

        private void InitDefaultWebProxy()
        {
            if (string.IsNullOrEmpty(_configuration.ProxyServer))
            {
                return;
            }

            // A malformed ProxyServer makes new Uri throw, so the factory constructor fails.
            var proxy = new WebProxy(new Uri(_configuration.ProxyServer));

            var proxyUser = _configuration.ProxyUserName;
            // Credentials are attached only when a user name is given; password and domain may be
            // null.
            if (!string.IsNullOrEmpty(proxyUser))
            {
                var proxyPassword = _configuration.ProxyPassword;
                var proxyDomain = _configuration.ProxyDomain;
                var networkCredential = new NetworkCredential(proxyUser, proxyPassword, proxyDomain);
                proxy.Credentials = networkCredential;
            }

            // Sets the default proxy for the whole process, so it applies beyond the clients made
            // here.
            WebRequest.DefaultWebProxy = proxy;
        }

        private static bool TryLoadAssemblyFromFile(string path, out Assembly assembly)
        {
            // An existing file is reused as is, so a changed WSDL is only picked up after the dll
            // is deleted.
            if (File.Exists(path))
            {
                assembly = Assembly.LoadFrom(path);
                return true;
            }

            assembly = null;
            return false;
        }

        private Assembly BuildWebServiceAssembly(Uri wsdl, string path, bool enableTracing = false)
        {
            var factory = new WebServiceFactory(wsdl, _configuration.Credentials, path)
            {
                EnableTracing = enableTracing,
                IsWsSecurityEnabled = (_configuration.WsSecurityOptions != WsSecurityOptions.Disabled)
            };

            // Also used for scripted services, where the assembly is built with tracing enabled.
            var assembly = factory.BuildWebService();
            return assembly;
        }

        public void Dispose()
        {
            Dispose(true);
            // Managed cleanup has run, so the finalizer is no longer needed.
            GC.SuppressFinalize(this);
        }

        ~ServiceNowClientFactory()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            // On the finalizer path the cached clients are left alone, since they may already have
            // been finalized themselves.
            if (!disposing)
            {
                return;
            }

            // Disposes the clients but does not clear the dictionary, so repeated calls dispose
            // them again.
            foreach (var client in _clients.Values)
            {
                client.Dispose();
            }
        }
    }
}
