/*
 * Base class for finalizers that read the design-time property values from an IFinalizeContext and
 * turn them into the activity's command. Subclasses implement FinalizeActivity and use
 * GetPropertyValue to look up selections by name.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public abstract class AzureActivityFinalizer
    {
        public IFinalizeContext Context { get; }
        public IAzureServiceProvider Provider { get; }

        protected AzureActivityFinalizer(IFinalizeContext context, IAzureServiceProvider provider)
        {
            Context = context;
            Provider = provider;
        }

        public abstract void FinalizeActivity();

        public string GetPropertyValue(string name)
        {
            return Context.Properties.GetValueOrDefault(name);
        }
    }
}
