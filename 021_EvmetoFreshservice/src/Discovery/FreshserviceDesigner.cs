using System.Collections.Generic;
using Evmeto.Freshservice.Core.Data;
using Evmeto.Freshservice.Core.Service;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    /// <summary>
    /// Base of the activity designers: the design context, the service and the module configuration,
    /// and the dynamic inputs and outputs made from field descriptions.
    /// </summary>
    public abstract class FreshserviceDesigner
    {
        /// <summary>
        /// This stays null until ModuleConfiguration is first read.
        /// </summary>
        private ModuleConfiguration _moduleConfiguration;

        protected FreshserviceDesigner(IDesignContext context, IFreshservice service)
        {
            Context = context;
            Service = service;
        }

        protected IDesignContext Context { get; }

        protected IFreshservice Service { get; }

        /// <summary>
        /// The configuration is loaded on first use and kept for the life of this designer.
        /// Designers that never read it never load it.
        /// </summary>
        protected ModuleConfiguration ModuleConfiguration => _moduleConfiguration ?? (_moduleConfiguration = ModuleConfiguration.Load());

        public abstract void DesignActivity();

        /// <summary>
        /// forCreate is passed to every field unchanged, so one call designs inputs for either
        /// create or update, never a mix.
        /// </summary>
        protected void DesignDynamicInputs(IEnumerable<FieldInfo> fields, bool forCreate)
        {
            var inputDesigner = new FreshserviceInputDesigner(Context);
            foreach (var field in fields)
            {
                inputDesigner.DesignInput(field, forCreate);
            }
        }

        protected void DesignDynamicOutputs(IEnumerable<FieldInfo> fields)
        {
            var outputDesigner = new FreshserviceOutputDesigner(Context);
            foreach (var field in fields)
            {
                outputDesigner.DesignOutput(field);
            }
        }
    }
}
