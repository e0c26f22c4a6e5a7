/*
 * Reads table names and, for one table, FieldInfo field definitions, the same type that
 * TableSchema stores.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.ServiceNow.Data;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public interface ISystemDictionaryClient
    {
        IEnumerable<string> GetTableNames();

        IEnumerable<FieldInfo> GetFieldsForTable(string tableName);
    }
}
