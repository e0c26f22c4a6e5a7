/*
 * Base for activity finalizers: a subclass gets the finalize context and Azure service provider,
 * implements FinalizeActivity, and reads context properties by name through GetPropertyValue.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Monitor.Discovery
{
    public abstract class AzureActivityFinalizer
    {
        protected AzureActivityFinalizer(IFinalizeContext context, IAzureServiceProvider provider)
        {
            Context = context;
            Provider = provider;
        }

        #region Abstract Members

        public abstract void FinalizeActivity();

        #endregion

        public IFinalizeContext Context { get; }
        public IAzureServiceProvider Provider { get; }

        public string GetPropertyValue(string name) => Context.Properties.GetValueOrDefault(name);
    }
}
