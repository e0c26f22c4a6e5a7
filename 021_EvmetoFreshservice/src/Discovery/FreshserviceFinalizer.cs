using Evmeto.Freshservice.Core.Service;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Discovery
{
    /// <summary>
    /// Base of the activity finalizers: the finalize context, the service, the module configuration
    /// and the designer's saved selections.
    /// </summary>
    public abstract class FreshserviceFinalizer
    {
        private ModuleConfiguration _moduleConfiguration;

        protected FreshserviceFinalizer(IFinalizeContext context, IFreshservice service)
        {
            Context = context;
            Service = service;
        }

        protected IFinalizeContext Context { get; }

        protected IFreshservice Service { get; }

        protected ModuleConfiguration ModuleConfiguration => _moduleConfiguration ?? (_moduleConfiguration = ModuleConfiguration.Load());

        public abstract void FinalizeActivity();

        /// <summary>
        /// Null when the property was never set.
        /// </summary>
        protected string GetPropertyValue(string name)
        {
            return Context.Properties.GetValueOrDefault(name);
        }
    }
}
