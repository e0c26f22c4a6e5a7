using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Common.Extensions
{
    /// <summary>
    /// Extensions for <see cref="IActivityInput"/> instances.
    /// </summary>
    public static class ActivityInputExtensions
    {
        /// <summary>
        /// Uses the specified type to determine the type browser to use, if any.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="dataType">The type.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static IActivityInput WithTypeBrowser(this IActivityInput source, Type dataType)
        {
            if (null == source)
                throw new ArgumentNullException(nameof(source));

            // This mirrors the filter version: only bool and DateTime get a browser.
            if (dataType == typeof(bool))
                return source.WithBooleanBrowser();

            if (dataType == typeof(DateTime))
                return source.WithDateTimeBrowser();

            return source;
        }
    }
}
