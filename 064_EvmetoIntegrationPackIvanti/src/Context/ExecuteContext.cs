/*
 * Gives activity commands a run-time context to read their inputs from and to reach the response
 * and logger. ExecuteContextBase wraps the activity request in an InputContext and forwards every
 * input lookup and the filter collection to it. ExecuteContext adds the Ivanti service and
 * metadata built from a configuration file. It shares that metadata with an input data builder and
 * a filter data builder, which turn runtime values into the data and filter values sent to the
 * service.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Evmeto.IntegrationLibrary.Ivanti.Service;
using Evmeto.IntegrationPack.Common.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Context
{
    public abstract class ExecuteContextBase : IExecuteContextBase
    {
        private readonly IInputContext _inputContext;

        protected ExecuteContextBase(IActivityRequest activityRequest, IActivityResponse activityResponse, ILogger logger)
        {
            // The lookups below dereference _inputContext without a null check, so this context
            // must be built from an actual request, unlike the design context.
            _inputContext = new InputContext(activityRequest);
            ActivityResponse = activityResponse;
            Logger = logger;
        }

        public IActivityResponse ActivityResponse { get; }
        public ILogger Logger { get; }

        public bool ContainsInput(string name)
        {
            return _inputContext.ContainsInput(name);
        }

        public IRuntimeValue GetInputValue(string name)
        {
            return _inputContext.GetInputValue(name);
        }

        public bool IsNullOrEmpty(string name)
        {
            return _inputContext.IsNullOrEmpty(name);
        }

        public IRuntimeValue this[string name] => _inputContext[name];

        public IFilterCollection ActivityFilters => _inputContext.ActivityFilters;
    }

    public class ExecuteContext : ExecuteContextBase, IExecuteContext
    {
        private readonly InputDataBuilder _inputDataBuilder;
        private readonly FilterDataBuilder _filterDataBuilder;

        public ExecuteContext(IActivityRequest activityRequest, IActivityResponse activityResponse, ILogger logger, IIvantiService service, string configFilePath)
            : base(activityRequest, activityResponse, logger)
        {
            Service = service;
            IvantiMetadata = IvantiMetadata.Create(configFilePath);
            // Both builders use this context's metadata instance, so they resolve fields against
            // the same business object definitions the commands look up.
            _inputDataBuilder = new InputDataBuilder(IvantiMetadata);
            _filterDataBuilder = new FilterDataBuilder(IvantiMetadata);
        }

        public Dictionary<string, object> BuildInputData(IList<Field> inputs)
        {
            // Passes this context itself to the builder along with the fields to convert, so the
            // builder has access to the request's input lookups.
            return _inputDataBuilder.BuildInputData(this, inputs);
        }

        public object GetInputValue(Field field, IRuntimeValue rtv)
        {
            return _inputDataBuilder.GetInputValue(field, rtv);
        }

        /// <summary>
        /// Filter values go through a separate builder from input values, though both take a field
        /// and a runtime value.
        /// </summary>
        public object GetFilterValue(Field field, IRuntimeValue rtv)
        {
            return _filterDataBuilder.GetFilterValue(field, rtv);
        }

        public IIvantiService Service { get; }
        
        public IvantiMetadata IvantiMetadata { get; }
    }
}
