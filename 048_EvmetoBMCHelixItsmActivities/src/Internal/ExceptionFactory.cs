namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    using System;

    /// <summary>
    /// Factory for creating activity exceptions
    /// </summary>
    public static class ExceptionFactory
    {
        /// <summary>
        /// Creates a <see cref="MissingPropertyException"/>
        /// </summary>
        /// <param name="inputName">Name of the input.</param>
        /// <returns>Exception.</returns>
        public static Exception MissingPropertyException(string inputName)
        {
            // This message ends with a comma. It differs from
            // MissingPropertyException.ThrowIfNullOrEmpty, which ends with no punctuation.
            return new MissingPropertyException($"You must provide a value for the required input '{inputName}',");
        }

        /// <summary>
        /// Creates a <see cref="MissingConnectionPropertyException"/>
        /// </summary>
        /// <param name="inputName">Name of the input.</param>
        /// <returns>Exception.</returns>
        public static Exception MissingConnectionPropertyException(string inputName)
        {
            // The wording differs from MissingConnectionPropertyException.ThrowIfNullOrEmpty,
            // which says 'configuration property'.
            return new MissingConnectionPropertyException($"You must provide a value for the connection property '{inputName}'.");
        }

        /// <summary>
        /// Creates an <see cref="InvalidActivityException"/>.
        /// </summary>
        /// <returns>Exception.</returns>
        public static InvalidActivityException InvalidMonitorTriggerException()
        {
            // This is thrown when a monitor is set to trigger on neither new nor updated requests.
            return new InvalidActivityException("You must configure the monitor to trigger on new and/or updated requests.");
        }

        /// <summary>
        /// Creates an <see cref="InvalidActivityException"/> for a missing attachment.
        /// </summary>
        /// <param name="fieldName">Name of the attachment field.</param>
        /// <returns>Exception.</returns>
        public static InvalidActivityException AttachmentNotFoundException(string fieldName)
        {
            // The field name shown is the one the caller passes, so it should match what the user
            // sees.
            return new InvalidActivityException($"No attachment found for attachment field '{fieldName}'.");
        }
    }
}
