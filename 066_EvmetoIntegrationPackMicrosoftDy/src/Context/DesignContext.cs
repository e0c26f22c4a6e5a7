/*
 * Gives design-time code one place to add inputs, outputs, filters and correlated data to an
 * Orchestrator activity designer. It also reads the values already entered when an activity is
 * redesigned. DesignContext adds the Dynamics service, the configuration file and entity metadata
 * looked up through the shared EntityCache.
 */
namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Context
{
	using System;
	using System.Collections.Generic;
	using Common;
	using Common.Integration.Activity.Null;
	using global::Microsoft.SystemCenter.Orchestrator.Integration;
	using IntegrationLibrary.Microsoft.Dynamics.Service;
	using IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;

	public abstract class DesignContextBase : IDesignContextBase
    {
        private readonly IActivityDesigner _designer;
		private readonly IInputContext _inputContext;

		protected DesignContextBase(IActivityDesigner designer, IRedesignRequest redesignRequest)
        {
            // With no redesign request there is no input context, and the accessors below answer
            // as if no input were set: not contained, the null runtime value, and null-or-empty.
            _inputContext = redesignRequest != null ? new InputContext(redesignRequest.RedesignInputs) : null;
            _designer = designer;
        }

        public IInputDesigner DesignInput(string name)
        {
	        // The input designer receives whether the input already exists and its current value,
	        // along with the newly added activity input.
	        return new InputDesigner(ContainsInput(name), GetInputValue(name), _designer.AddInput(name));
        }

        public OutputDesigner DesignOutput(string name)
        {
            return new OutputDesigner(_designer.AddOutput(name));
        }

        public FilterDesigner DesignFilter(string name)
        {
            return new FilterDesigner(_designer.AddFilter(name));
        }

        public void DesignCorrelatedOutputs(Type type)
        {
            _designer.AddCorellatedData(type);
        }

	    public bool ContainsInput(string name)
        {
            return _inputContext != null && _inputContext.ContainsInput(name);
        }

		public IRuntimeValue GetInputValue(string name)
        {
            return _inputContext != null ? _inputContext.GetInputValue(name) : NullRuntimeValue.Instance;
        }

	    public bool IsNullOrEmpty(string name)
        {
            return _inputContext == null || _inputContext.IsNullOrEmpty(name);
        }

		public IRuntimeValue this[string name]
        {
            get { return _inputContext != null ? _inputContext[name] : NullRuntimeValue.Instance; }
        }

        public IFilterCollection ActivityFilters
        {
            get { throw new NotImplementedException(); }
        }
    }

	public class DesignContext : DesignContextBase, IDesignContext
	{
		public DesignContext(IActivityDesigner designer, IRedesignRequest redesignRequest,
			IDynamicsService service, string configFilePath)
			: base(designer, redesignRequest)
		{
			Service = service;
			// Creating the helper checks the config path, so an empty path or a missing file fails
			// here; the file's contents load later, on first use.
			ConfigFile = new ConfigFileHelper(configFilePath);
		}

		public IDynamicsService Service { get; }

		public ConfigFileHelper ConfigFile { get; }

		/// <summary>
		/// Entity lists and details come from the shared EntityCache singleton, which is given this
		/// context's service.
		/// </summary>
		public IEnumerable<IEntityInfo> AllEntities => EntityCache.Instance.GetAllEntities(Service);

		public IEntityInfo EntityDetails(string displayName)
		{
			return EntityCache.Instance.GetEntityDetails(Service, displayName);
		}
	}
}
