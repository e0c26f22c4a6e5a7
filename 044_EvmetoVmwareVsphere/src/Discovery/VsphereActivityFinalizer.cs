namespace Evmeto.Vmware.Vsphere.Discovery
{
    using global::Evmeto.IntegrationModule.Discovery;
    using global::Evmeto.IntegrationModule.Common.Extensions;

    using global::Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;

    /// <summary>
    /// Evmeto Integration Module activity finalizer.
    /// </summary>
    public abstract class VsphereActivityFinalizer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VsphereActivityFinalizer"/> class.
        /// </summary>
        /// <param name="context">The finalize context.</param>
        /// <param name="provider">Provides vSphere utilities.</param>
        protected VsphereActivityFinalizer(IFinalizeContext context, IVsphereProvider provider)
        {
            this.Context = context;
            this.Provider = provider;
        }

        /// <summary>
        /// Gets the finalize context.
        /// </summary>
        /// <value>The finalize context.</value>
        protected IFinalizeContext Context { get; }

        /// <summary>
        /// Gets the provider.
        /// </summary>
        /// <value>The provider.</value>
        protected IVsphereProvider Provider { get; }

        /// <summary>
        /// Finalizes the activity.
        /// </summary>
        public abstract void FinalizeActivity();

        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <param name="name">The name.</param>
        protected string GetPropertyValue(string name)
        {
            // Yields the default, null for a string, when the stored settings do not hold the
            // name.
            return this.Context.Properties.GetValueOrDefault(name);
        }

        /// <summary>
        /// Sets the parameter if not set.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        /// <param name="valueSource">The value source.</param>
        protected void SetParameterIfNotSet(ICommandActivityBuilder command, string parameterId, System.Func<string> valueSource)
        {
            // The parameter is bound before the checks below, so it may end up with neither a link
            // nor a constant.
            var builder = command.SetParameter(parameterId);

            // A value entered by the user wins over stored settings, and the source is then never
            // called.
            if (this.Context.IsParameterSet(parameterId))
            {
                builder.ToParameter(parameterId);
                return;
            }

            // The source runs lazily, only when the user left the parameter unset.
            var propertyValue = valueSource();
            // Null or empty results set no constant, leaving the parameter without a value.
            if (!string.IsNullOrEmpty(propertyValue))
            {
                builder.ToConstantValue(propertyValue);
            }
        }
    }
}
