/*
 * Client for one import set that reports the fields that can be inserted and imports a record,
 * returning a sequence of ImportResponse values.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public interface IImportSetClient
    {
        IEnumerable<FieldInfo> GetFieldsForInsert();
        IEnumerable<ImportResponse> ImportSet(ServiceNowRecord record);
    }
}
