using System;
using System.Globalization;
using System.Text;
using Evmeto.IntegrationPack.Common.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Common.Extensions
{
    /// <summary>
    /// Extensions for <see cref="IRuntimeValue"/> instances.
    /// </summary>
    public static class RuntimeValueExtensions
    {
        /// <summary>
        /// Converts a value to an <see cref="IRuntimeValue"/> instance.
        /// </summary>
        /// <param name="source">The source.</param>
        public static IRuntimeValue AsRuntimeValue(this object source)
        {
            // Null maps to the shared NullRuntimeValue rather than a wrapper, so conversions on it
            // return defaults instead of throwing.
            if (null == source)
                return NullRuntimeValue.Instance;
            return new RuntimeValue(source);
        }

        /// <summary>
        /// Check if the runtime value is null or empty.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>True if null or empty.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static bool IsNullOrEmpty(this IRuntimeValue source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            // A NullRuntimeValue returns a null string here, so it counts as empty.
            return string.IsNullOrEmpty(source.AsString());
        }

        /// <summary>
        /// Converts the runtime value to a nullable value of type T.
        /// </summary>
        /// <typeparam name="T">The target type.</typeparam>
        /// <param name="source">The source.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static T? AsNullable<T>(this IRuntimeValue source) where T : struct
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            // Empty input yields null rather than letting As<T> fail on an empty string.
            if (IsNullOrEmpty(source))
                return null;

            return source.As<T>();
        }

        /// <summary>
        /// Converts the runtime value to a unix timestamp value (seconds since 1970-01-01 UTC).
        /// </summary>
        /// <param name="source">The runtime value.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static long AsUnixTimestamp(this IRuntimeValue source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            // The unix conversion depends on the DateTime kind AsDateTime returns, because
            // ToUnixTime calls ToUniversalTime.
            return source.AsDateTime().ToUnixTime();
        }

        /// <summary>
        /// Converts the runtime value to a TimeSpan value.
        /// </summary>
        /// <param name="source">The runtime value.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static TimeSpan AsTimeSpan(this IRuntimeValue source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            // Parsing uses the invariant culture, so "01:30:00" is 90 minutes on any host. Bad or
            // empty text throws.
            return TimeSpan.Parse(source.AsString(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the runtime string value to a Base64 string value.
        /// </summary>
        /// <param name="source">The runtime value.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static string AsBase64String(this IRuntimeValue source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            // Empty input returns null, not an empty Base64 string.
            if (IsNullOrEmpty(source))
                return null;

            // UTF-8 encoding keeps non-ASCII characters intact before encoding.
            var bytes = Encoding.UTF8.GetBytes(source.AsString());
            return Convert.ToBase64String(bytes);
        }
    }
}
