/*
 * Wraps an activity parameter builder so callers can register options by id and display name; each
 * AddOption call forwards to WithOption on the wrapped builder.
 */
using EnsureThat;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.AutomationPortal.Discovery
{
    internal sealed class ActivityParameterOptionBuilder
    {
        private readonly IActivityParameterBuilder _builder;

        public ActivityParameterOptionBuilder(IActivityParameterBuilder builder)
        {
            _builder = Ensure.Any.IsNotNull(builder);
        }

        public void AddOption(int id, string displayName)
        {
            _builder.WithOption(id)
                .WithDisplayName(displayName);
        }
    }
}
