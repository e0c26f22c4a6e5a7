/*
 * Runtime counterpart of the design context: hands an activity its request inputs, its response,
 * its logger and the same three Salesforce collaborators.
 */
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Storage;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context
{
    public interface IExecuteContext : IExecuteContextBase
    {
        ISalesforceService Service { get; }
        ISchemaProvider SchemaProvider { get; }
        IDataProvider DataProvider { get; }
    }

    public class ExecuteContext : ExecuteContextBase, IExecuteContext
    {
        /// <summary>
        /// The request, response and logger go to ExecuteContextBase. The service, schema provider
        /// and data provider are stored as given, with no null checks, and cannot be replaced after
        /// construction.
        /// </summary>
        public ExecuteContext(IActivityRequest activityRequest, IActivityResponse activityResponse, ILogger logger, 
            ISalesforceService service, ISchemaProvider schemaProvider, IDataProvider dataProvider) : base(activityRequest, activityResponse, logger)
        {
            Service = service;
            SchemaProvider = schemaProvider;
            DataProvider = dataProvider;
        }

        #region IExecuteContext Members

        public ISalesforceService Service { get; }

        public ISchemaProvider SchemaProvider { get; }

        public IDataProvider DataProvider { get; }
        #endregion
    }
}
