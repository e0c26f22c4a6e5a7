/*
 * Inserts one record, given as field-name-to-value pairs, into the named import set table and
 * returns the insert response.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service
{
    public interface IImportSetService
    {
        InsertImportSetResponse InsertImportSet(string sysTableName, IDictionary<string, object> record);
    }
}
