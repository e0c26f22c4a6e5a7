/*
 * Holds what a command needs at run time: the activity request and response from the base context,
 * the Autotask service, a logger and entity metadata built from the service and config file path.
 * Helper builders produce input data and filters, and they receive this context so they read the
 * activity's inputs through it.
 */
using System.Collections.Generic;
using Evmeto.Common.Integration.Activity.Context2;
using Evmeto.IntegrationLibrary.Autotask.Metadata;
using Evmeto.IntegrationLibrary.Autotask.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Autotask.Context
{
    public class ExecuteContext : ExecuteContextBase, IExecuteContext, IAutotaskContext
    {
        private readonly InputDataBuilder _inputDataBuilder;
        private readonly FilterBuilder _filterBuilder;

        public ExecuteContext(IActivityRequest activityRequest, IActivityResponse activityResponse, 
            IAutotaskService service, ILogger logger, string configFilePath):base(activityRequest, activityResponse)
        {
            Service = service;
            Logger = logger;
            Metadata = AutotaskMetadata.Instance(service, configFilePath);

            _inputDataBuilder = new InputDataBuilder();
            _filterBuilder = new FilterBuilder();
        }

        /// <summary>
        /// Returns the entity's field values as a name-to-value map, which the create and update
        /// commands send to the service.
        /// </summary>
        public Dictionary<string, object> BuildInputData(Entity entity)
        {
            return _inputDataBuilder.BuildInputData(this, entity);
        }

        public List<Filter> BuildFilters(Entity entity)
        {
            return _filterBuilder.BuildFilters(this, entity);
        }

        public IAutotaskService Service { get; }

        public AutotaskMetadata Metadata { get; }

        public ILogger Logger { get; }
    }
}
