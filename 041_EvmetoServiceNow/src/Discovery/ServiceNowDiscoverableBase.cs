/*
 * Shared base for designers and finalizers that holds the ServiceNow explorer and wraps its table
 * and field lookups.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.ServiceNow.Domain;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.ServiceNow.Discovery
{
    public abstract class ServiceNowDiscoverableBase
    {
        protected ServiceNowDiscoverableBase(IServiceNowExplorer serviceNow)
        {
            ServiceNow = serviceNow;
        }

        public IServiceNowExplorer ServiceNow { get; }

        protected IEnumerable<string> ListTableNames() => ServiceNow.ListTableNames();

        protected ICollection<FieldInfo> ListFields(string tableName) => DiscoverTable(tableName).Fields.Values;

        protected IEnumerable<FieldInfo> ListFields(string tableName, System.Func<FieldInfo, bool> predicate)
            => DiscoverTable(tableName).Fields.Values.Where(predicate);

        /// <summary>
        /// Parses the name and builds a new DiscoveryMapper from the explorer's fields on every
        /// call; nothing is cached here, so each ListFields overload repeats the lookup.
        /// </summary>
        public DiscoveryMapper DiscoverTable(string name)
        {
            var extractedTableName = ServiceNowUtils.ParseTableName(name);
            return new DiscoveryMapper(ServiceNow.ListFields(extractedTableName));
        }
    }
}
