/*
 * Adds a generic WithDataType to activity output builders, forwarding typeof(T) after checking
 * that the builder isn't null.
 */
using EnsureThat;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.AutomationPortal.Discovery
{
    internal static class ActivityOutputExtensions
    {
        public static IActivityOutputBuilder WithDataType<T>(this IActivityOutputBuilder source)
        {
            Ensure.Any.IsNotNull(source);

            return source.WithDataType(typeof(T));
        }
    }
}
