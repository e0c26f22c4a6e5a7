/*
 * Lists a table's fields through an explorer and wraps them in a DiscoveryMapper, after passing
 * the given name through ServiceNowUtils.ParseTableName.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.ServiceNow.Domain;

namespace Evmeto.ServiceNow.Extensions
{
    public static class ServiceNowExplorerExtensions
    {
        /// <summary>
        /// Discover
        /// </summary>
        public static DiscoveryMapper DiscoverTable(this IServiceNowExplorer explorer, string name)
        {
            string tableName = ServiceNowUtils.ParseTableName(name);
            return new DiscoveryMapper(explorer.ListFields(tableName));
        }
    }
}
