/*
 * Hands out typed clients for ServiceNow system tables, each wrapping a table client from
 * GetServiceNowClient. A table client is created on the first request for a name and then reused
 * from a dictionary for the factory's lifetime, and all of them share the one injected
 * IRestClient. The typed wrappers are new objects on every call.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationLibrary.ServiceNow.Exceptions;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service
{
    public class ServiceNowClientFactory : IServiceNowClientFactory
    {
        private readonly IRestClient _restClient;
        /// <summary>
        /// Keyed by table or view name with the default ordinal comparer, so names differing only
        /// in case get separate clients.
        /// </summary>
        private readonly IDictionary<string, IServiceNowTableClient> _restClients = new Dictionary<string, IServiceNowTableClient>();

        public ServiceNowClientFactory(IRestClient restClient)
        {
            _restClient = restClient;
        }

        public ISystemObjectsClient GetSystemObjects()
        {
            // Example: two GetSystemObjects calls return two wrappers around the same cached
            // sys_db_object table client.
            return new SystemObjectsClient(GetServiceNowClient("sys_db_object"));
        }

        public ISystemDictionaryClient GetSystemDictionary()
        {
            return new SystemDictionaryClient(GetServiceNowClient("sys_dictionary"));
        }

        public ISystemDocumentationClient GetSystemDocumentation()
        {
            return new SystemDocumentationClient(GetServiceNowClient("sys_documentation"));
        }

        public ISystemChoiceClient GetSystemChoices()
        {
            return new SystemChoiceClient(GetServiceNowClient("sys_choice"));
        }

        public ISystemPropertiesClient GetSystemProperties()
        {
            return new SystemPropertiesClient(GetServiceNowClient("sys_properties"));
        }

        public ISystemUsersClient GetSystemUsersService()
        {
            return new SystemUsersClient(GetServiceNowClient("sys_user"));
        }

        public ISystemTransformEntryClient GetTransformEntryClient()
        {
            return new SystemTransformEntryClient(GetServiceNowClient("sys_transform_entry"));
        }

        public ISystemTransformMapClient GetTransformMapClient()
        {
            return new SystemTransformMapClient(GetServiceNowClient("sys_transform_map"));
        }

        public IServiceNowTableClient GetServiceNowClient(string systemName)
        {
            // A null systemName makes TryGetValue throw ArgumentNullException.
            if (!_restClients.TryGetValue(systemName, out var tableClient))
            {
                tableClient = CreateTableOrViewClient(systemName);
                _restClients.Add(systemName, tableClient);
            }

            return tableClient;
        }

        private IServiceNowTableClient CreateTableOrViewClient(string systemName)
        {
            // The name is not looked up here; every name, table or view, gets a
            // ServiceNowTableClient.
            return new ServiceNowTableClient(systemName, _restClient);
        }
    }
}
