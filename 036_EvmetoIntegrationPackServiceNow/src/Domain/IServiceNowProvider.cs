/*
 * Higher-level contract for reaching ServiceNow: table and view lookup and naming, date and time
 * formats, system users, scripted web services and their parameters, attachments and import sets.
 * GetSystemUser has a parameterless overload and one that takes a user name. The web service input
 * and output lookups take a web service name.
 */
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Activities;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public interface IServiceNowProvider
    {
        ITableOrViewClient GetTableOrViewClient(string name);

        string GetSystemName(string table);

        string GetServiceNowDateTimeFormat();

        IEnumerable<string> GetTableDisplayNames();

        bool IsDatabaseView(string name);

        IEnumerable<string> GetViewDisplayNames();

        ServiceNowUser GetSystemUser();
        string GetCurrentUserDateTimeFormat();
        string GetServiceNowDateFormat();
        string GetServiceNowTimeFormat();
        ServiceNowUser GetSystemUser(string userName);

        IEnumerable<SystemWebService> GetSystemWebServices();

        IEnumerable<string> GetSystemWebServiceInputs(string name);

        IEnumerable<string> GetSystemWebServiceOutputs(string name);

        SystemWebService GetSystemWebService(string name);

        ScriptedWebServiceResponse RunScriptedWebService(SystemWebService webService, IDictionary<string, string> inputs);
        IEnumerable<Attachment> GetAttachments(string tableName, string sysId);

        IEnumerable<AttachmentDoc> GetAttachmentDocs(string attachmentId);

        IEnumerable<string> GetImportSets();

        IImportSetClient GetImportSetClient(string name);
    }
}
