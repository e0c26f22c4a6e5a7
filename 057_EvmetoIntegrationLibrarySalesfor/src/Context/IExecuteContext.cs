/*
 * Run-time context that adds the Salesforce service, schema provider and data provider to the
 * generic response, logger and input access.
 */
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Storage;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context
{
    public interface IExecuteContext : IExecuteContextBase, IInputContext
    {
        ISalesforceService Service { get; }
        ISchemaProvider SchemaProvider { get; }
        IDataProvider DataProvider { get; }
    }
}
