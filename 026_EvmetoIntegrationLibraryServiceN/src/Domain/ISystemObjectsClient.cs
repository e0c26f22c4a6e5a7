/*
 * Returns table definitions as a collection of SysDbObject, which exposes Count without
 * enumerating.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Newtonsoft.Json;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public interface ISystemObjectsClient
    {
        ICollection<SysDbObject> FindAllTables();
    }
}
