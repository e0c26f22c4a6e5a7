using System;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Core
{
    /// <summary>
    /// Represents an exception that indicates an entry was not found.
    /// </summary>
    public sealed class EntryNotFoundException : Exception
    {
        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryNotFoundException"/> class using the
        /// specified entry id.
        /// </summary>
        /// <param name="entryId">
        /// The entry id.
        /// </param>
        /// <exception cref="ArgumentException">
        /// <paramref name="entryId" /> is <c>null</c> or empty.
        /// </exception>
        public EntryNotFoundException(string entryId)
        {
            // Rejects a null or empty id here, so Message never shows empty quotes.
            EntryId = Ensure.String.IsNotNullOrEmpty(entryId);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the message that describes the current exception.
        /// </summary>
        /// <returns>
        /// The error message that explains the reason for the exception, or an empty string (""). This is never
        /// <c>null</c>.
        /// </returns>
        public override string Message => $"Could not find an entry with ID '{EntryId}'";

        /// <summary>
        /// Gets the ID of the entry that was not found.
        /// </summary>
        /// <value>
        /// The ID of the entry.
        /// </value>
        public string EntryId { get; }

        #endregion
    }
}
