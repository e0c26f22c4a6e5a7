using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    /// <summary>
    /// Provides extensions for working with & transforming Remedy-driven
    /// exceptions to make them more digestible.
    /// </summary>
    public static class ExceptionExtensions
    {
        #region Extensions

        /// <summary>
        /// Get all the messages in a Remedy-driven exception and its inner messages.
        /// </summary>
        /// <param name="source">
        /// The exception to process.
        /// </param>
        /// <returns>
        /// An enumerated list of messages in the tree of Remedy exceptions.
        /// </returns>
        public static IEnumerable<string> GetAllMessages(this Exception source)
        {
            // Because this is an iterator, the null check runs on first enumeration, not when the
            // method is called.
            Ensure.Any.IsNotNull(source, nameof(source));

            var ex = source;

            while (ex != null)
            {
                // Messages are yielded from the outermost exception inward. Only the
                // InnerException chain is followed, so branches of an AggregateException are not
                // visited.
                yield return ex.Message;
                ex = ex.InnerException;
            }
        }

        /// <summary>
        /// Get a concatenated message from the Remedy-driven exception and all of its inner messages.
        /// </summary>
        /// <param name="source">
        /// The exception to process.
        /// </param>
        /// <returns>
        /// A merged string instance of all messages in the tree of Remedy exceptions.
        /// </returns>
        /// <remarks>
        /// This method will combine and EnsureEndsWith punctuation between the messages,
        /// even if a message originally had punctuation. This method will TrimEnd all punctuation
        /// from each message, if present, and separate them with a <c>.</c> character.
        /// </remarks>
        public static string MergeErrorMessages(this Exception source)
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            // Trailing dots and spaces are stripped from each message before joining with ". ".
            // For example, "Failed." and "Timeout" give "Failed. Timeout".
            var msgs = string.Join(". ", source.GetAllMessages().Select(x => x.TrimEnd(". ".ToCharArray())));
            // A period is ensured on the whole result, so the last message also ends with one.
            return msgs.EnsureEndsWith(".");
        }

        #endregion
    }
}
