using System.Collections.Generic;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Provides access to sys_documentation.
    /// </summary>
    public interface ISystemDocumentationClient
    {
        /// <summary>
        /// Finds all custom fields from a table and their human-readable labels
        /// </summary>
        /// <param name="name">The name of the table to interrogate</param>
        /// <returns>A dictionary of the field names and labels.</returns>
        IDictionary<string, SysDocumentationRecord> GetFieldLabelMap(string name);

        /// <summary>
        /// Finds all custom tables and their human-readable labels
        /// </summary>
        /// <returns>A dictionary of the table names and labels.</returns>
        IDictionary<string, SysDocumentationRecord> GetTableLabelMap();
    }
}
