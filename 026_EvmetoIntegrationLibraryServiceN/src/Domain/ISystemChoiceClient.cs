/*
 * Returns the choice entries defined for the fields of one named table.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.ServiceNow.Data;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public interface ISystemChoiceClient
    {
        IEnumerable<FieldChoiceInfo> GetChoicesForTable(string name);
    }
}
