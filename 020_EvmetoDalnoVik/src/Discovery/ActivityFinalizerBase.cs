/*
 * Base for finalizers that hold a finalize context and a provider; subclasses implement
 * FinalizeActivity and read design-time property values by name through GetPropertyValue.
 */
using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    /// <summary>
    /// Implements methods to finalize Runbook design.
    /// </summary>
    public abstract class ActivityFinalizerBase
    {
        protected ActivityFinalizerBase(IFinalizeContext context, IDalnoVikProvider provider)
        {
            Context = context;
            Provider = provider;
        }

        protected IFinalizeContext Context { get; }

        protected IDalnoVikProvider Provider { get; }

        public abstract void FinalizeActivity();

        /// <summary>
        /// Reads the name from the context's Properties with GetValueOrDefault, so a missing
        /// property yields whatever that extension returns for an absent key.
        /// </summary>
        protected string GetPropertyValue(string name)
        {
            return Context.Properties.GetValueOrDefault(name);
        }
    }
}
