using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Common.Extensions
{
    /// <summary>
    /// Extensions for <see cref="IActivityOutput" /> instances.
    /// </summary>
    public static class ActivityOutputExtensions
    {
        /// <summary>
        /// Indicates that the output is created with the relevant data type if possible.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="type">The type.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static IActivityOutput WithDataType(this IActivityOutput source, Type type)
        {
            if (null == source)
                throw new ArgumentNullException(nameof(source));

            // DateTime is checked first; numeric types, including char, become numbers, and all
            // other types stay as the default.
            if (type == typeof(DateTime))
                return source.AsDateTime();

            // A null type throws here from IsNumeric.
            if (type.IsNumeric())
                return source.AsNumber();

            return source;
        }
    }
}
