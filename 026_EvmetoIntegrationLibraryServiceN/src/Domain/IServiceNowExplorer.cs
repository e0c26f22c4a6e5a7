/*
 * Browses a target: resolves a table to its system name, lists table names, table and view names,
 * and import set table names, lists fields, and opens an import set explorer.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.ServiceNow.Data;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public interface IServiceNowExplorer
    {
        string GetSystemName(string table);

        IEnumerable<string> ListTableNames();

        IEnumerable<string> ListTableAndViewNames();

        IEnumerable<FieldInfo> ListFields(string name);

        IEnumerable<string> ListImportSetTableNames();

        IImportSetExplorer GetImportSetExplorer(string name);
    }
}
