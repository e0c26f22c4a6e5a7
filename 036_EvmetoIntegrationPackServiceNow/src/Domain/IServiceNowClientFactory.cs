/*
 * Factory contract for the specialized ServiceNow clients. It provides one client per table or
 * view, plus clients for system objects, dictionary, documentation, choices, properties, web
 * services and their input and output parameters, users, transform entries and maps, attachments
 * and attachment docs. GetTableOrViewClient requests display values unless displayValue is passed
 * as false.
 */
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public interface IServiceNowClientFactory
    {
        IDirectWebServiceClient GetTableOrViewClient(string systemName, bool displayValue = true);

        ISystemObjectsClient GetSystemObjects();
        ISystemDictionaryClient GetSystemDictionary();
        ISystemDocumentationClient GetSystemDocumentation();
        ISystemChoiceClient GetSystemChoices();
        ISystemPropertiesClient GetSystemProperties();

        ISystemWebServicesClient GetSystemWebServices();
        ISystemWebServiceParametersClient GetSystemWebServicesInputParameters();
        ISystemWebServiceParametersClient GetSystemWebServicesOutputParameters();
        ISystemUsersClient GetSystemUsersService();

        IScriptedWebServiceClient GetSystemWebServiceClient(SystemWebService webService);

        ISystemTransformEntryClient GetTransformEntryClient();

        IAttachmentClient GetSystemAttachments();
        
        AttachmentDocClient GetAttachmentDocs();

        ISystemTransformMapClient GetTransformMapClient();
    }
}
