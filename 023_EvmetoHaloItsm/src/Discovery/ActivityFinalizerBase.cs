/*
 * Base for activity finalizers, holding the finalize context and the connection for subclasses. A
 * subclass's FinalizeActivity must call FinalizeParameterSet before SetParameter, because
 * SetParameter works on the builder that call stores.
 */
using System;
using EnsureThat;
using Evmeto.HaloItsm.Core;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.HaloItsm.Discovery
{
    /// <summary>
    /// Derive from this base class to provide common methods to the finalizer.
    /// </summary>
    internal abstract class ActivityFinalizerBase : DiscoveryBase
    {
        private readonly IFinalizeContext _context;
        private ICommandActivityBuilder _commandActivityBuilder;

        protected ActivityFinalizerBase(IFinalizeContext context, IHaloConnection connection)
            : base(connection, context.Properties)
        {
            _context = Ensure.Any.IsNotNull(context);
            Connection = Ensure.Any.IsNotNull(connection, nameof(connection));
        }

        /// <summary>
        /// Gets an initiliazed <see cref="IHaloConnection"/>.
        /// </summary>
        protected IHaloConnection Connection { get; }

        /// <inheritdoc cref="IDiscoveryGateway.FinalizeActivity"/>
        public abstract void FinalizeActivity();

        /// <summary>
        /// With no name given, the parameter set named "Default" is used.
        /// </summary>
        protected void FinalizeParameterSet(Type activityType, string parameterSetName = "Default", IFormatProvider formatProvider = null)
        {
            _commandActivityBuilder = _context.FinalizeActivity(activityType, parameterSetName, formatProvider);
        }

        /// <summary>
        /// Before FinalizeParameterSet runs this returns null instead of throwing; each new
        /// FinalizeParameterSet call replaces the builder used here.
        /// </summary>
        protected ICommandParameterBuilder SetParameter(string name) => _commandActivityBuilder?.SetParameter(name);
    }
}
