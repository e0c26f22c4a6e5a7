/*
 * Base for the per-activity finalizers, holding the finalize context and the service provider;
 * subclasses map design-time parameters onto command parameter sets.
 */
using Evmeto.IntegrationModule.Discovery;
using static Evmeto.IntegrationModule.Common.Extensions.DictionaryExtensions;

namespace Evmeto.Azure.Monitor.Discovery.Gateway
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

        /// <summary>
        /// Reads a design property such as "Search By" from the finalize context's property
        /// dictionary.
        /// </summary>
        public string GetPropertyValue(string name)
        {
            return Context.Properties.GetValueOrDefault(name);
        }
    }
}
