using System.Collections.Generic;
using System.Linq;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    /// <summary>
    /// Provides extensions for <see cref="ErrorMessage"/>-derived types.
    /// </summary>
    public static class ErrorMessageEx
    {
        #region Extensions

        /// <summary>
        /// Formats a list of Remedy error messages into a single string.
        /// </summary>
        /// <param name="source">
        /// The error message to format.
        /// </param>
        /// <returns>
        /// A new string with a human readable list of messages.
        /// </returns>
        public static string FormatErrorMessages(this IEnumerable<ErrorMessage> source)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            // Messages are joined with single spaces, and an empty source gives an empty string. A
            // null element would throw when ToString is called on it.
            return string.Join(" ", source.Select(x => x.ToString()));
        }

        #endregion
    }
}
