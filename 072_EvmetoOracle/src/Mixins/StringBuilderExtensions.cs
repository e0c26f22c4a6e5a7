using System.Globalization;
using System.Text;

namespace Evmeto.Oracle.Mixins
{
    /// <summary>
    /// Extensions to the StringBuilder object
    /// </summary>
    public static class StringBuilderExtensions
    {
        /// <summary>
        /// Appends data to the end of this instance, using the Invariant culture
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="format">The format.</param>
        /// <param name="arguments">The arguments.</param>
        /// <returns>A StringBuilder containing data formatted with the Invariant culture</returns>
        public static StringBuilder AppendFormatInvariant(this StringBuilder source, string format, params object[] arguments)
        {
            // The invariant culture keeps numbers and dates in generated text the same whatever
            // the thread culture is, for example 1.5 never becoming "1,5".
            return source.AppendFormat(CultureInfo.InvariantCulture, format, arguments);
        }
    }
}
