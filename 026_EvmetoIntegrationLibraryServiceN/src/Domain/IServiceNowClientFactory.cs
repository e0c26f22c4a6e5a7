/*
 * Builds clients: one table client per system name, plus getters for clients over the system
 * object, dictionary, documentation, choice, property, user, transform entry and transform map
 * tables.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Service;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public interface IServiceNowClientFactory
    {
        IServiceNowTableClient GetServiceNowClient(string systemName);

        ISystemObjectsClient GetSystemObjects();

        ISystemDictionaryClient GetSystemDictionary();

        ISystemDocumentationClient GetSystemDocumentation();

        ISystemChoiceClient GetSystemChoices();

        ISystemPropertiesClient GetSystemProperties();

        ISystemUsersClient GetSystemUsersService();

        ISystemTransformEntryClient GetTransformEntryClient();

        ISystemTransformMapClient GetTransformMapClient();
    }
}
