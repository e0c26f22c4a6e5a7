/*
 * Exposes the fields open for insert on an import set, obtained through
 * IServiceNowExplorer.GetImportSetExplorer.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.ServiceNow.Data;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public interface IImportSetExplorer
    {
        IEnumerable<FieldInfo> FieldsForInsert { get; }
    }
}
