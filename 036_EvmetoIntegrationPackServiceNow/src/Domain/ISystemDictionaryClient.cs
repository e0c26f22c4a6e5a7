/*
 * Dictionary client that lists table names and returns the FieldInfo entries that describe a given
 * table's fields.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public interface ISystemDictionaryClient
    {
        IEnumerable<string> GetTableNames();

        IEnumerable<FieldInfo> GetFieldsForTable(string tableName);
    }
}
