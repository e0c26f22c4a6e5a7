/*
 * Design-time context that adds the Salesforce service, schema provider and data provider to the
 * generic design and input operations.
 */
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Storage;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context
{
    public interface IDesignContext : IDesignContextBase, IInputContext
    {
        ISalesforceService Service { get; }
        ISchemaProvider SchemaProvider { get; }
        IDataProvider DataProvider { get; }
    }
}
