/*
 * Returns label maps keyed by string: one for a named table's fields and one across tables.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public interface ISystemDocumentationClient
    {
        IDictionary<string, SysDocumentationRecord> GetFieldLabelMap(string name);

        IDictionary<string, SysDocumentationRecord> GetTableLabelMap();
    }
}
