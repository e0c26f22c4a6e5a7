/*
 * Declares the operations of a service client. Records, addressed by an object type string and a
 * numeric id, can be created, read, listed, updated and deleted. Comments, attachments, service
 * request catalogs and custom fields are handled alongside them. Record data passes both ways as
 * string-keyed dictionaries, while comments, catalog variables and custom fields come back as the
 * typed classes of the Data namespace.
 */
using Evmeto.SolarWinds.ServiceDesk.Library.Service.Data;
using System.Collections.Generic;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Service
{
    public interface ISolarWindsService
    {
        long CreateComment(string objectType, long recordId, string comment);
        long CreateRecord(string objectType, IDictionary<string, object> values);
        long CreateRecord(string objectType, IDictionary<string, object> values, long catalogId);
        void DeleteRecord(string objectType, long recordId);
        IEnumerable<Comment> GetComments(string objectType, long recordId);
        IDictionary<string, object> GetRecord(string objectType, long recordId);
        IList<Dictionary<string, object>> GetRecords(string objectType);
        IList<Dictionary<string, object>> GetRecords(string objectType, GetRecordsInfo info);
        void UpdateRecord(string objectType, long recordId, IDictionary<string, object> values);

        IDictionary<string, object> GetServiceRequestCatalog(string name);
        IList<VariableInfo> GetServiceRequestCatalogVariables(string name);

        long UploadAttachment(string objectType, long recordId, string fileName, byte[] bytes);
        IList<CustomField> GetCustomFields(string objectType);
    }
}
