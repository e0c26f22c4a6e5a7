/*
 * Client that returns FieldChoiceInfo choice definitions for a table named by the caller.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public interface ISystemChoiceClient
    {
        IEnumerable<FieldChoiceInfo> GetChoicesForTable(string name);
    }
}
