/*
 * Bundles a Salesforce service, schema provider and data provider with the design-time input,
 * output and filter helpers of DesignContextBase, so one object carries both to an activity's
 * designer. The constructor passes the designer and redesign request to the base and stores the
 * three collaborators as given in get-only properties.
 */
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Storage;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context
{
    public interface IDesignContext : IDesignContextBase
    {
        ISalesforceService Service { get; }
        ISchemaProvider SchemaProvider { get; }
        IDataProvider DataProvider { get; }
    }

    public class DesignContext : DesignContextBase, IDesignContext
    {
        public DesignContext(IActivityDesigner designer, IRedesignRequest redesignRequest,
            ISalesforceService service, ISchemaProvider schemaProvider, IDataProvider dataProvider) : base(designer, redesignRequest)
        {
            Service = service;
            SchemaProvider = schemaProvider;
            DataProvider = dataProvider;
        }

        #region IDesignContext Members

        public ISalesforceService Service { get; }

        public ISchemaProvider SchemaProvider { get; }

        public IDataProvider DataProvider { get; }
        #endregion
    }
}
