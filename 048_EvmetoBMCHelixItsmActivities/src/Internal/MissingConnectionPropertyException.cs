namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    using System;

    /// <summary>
    /// Exception for missing Helix connection properties
    /// </summary>
    public sealed class MissingConnectionPropertyException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MissingConnectionPropertyException"/> class.
        /// </summary>
        public MissingConnectionPropertyException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingConnectionPropertyException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public MissingConnectionPropertyException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingConnectionPropertyException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public MissingConnectionPropertyException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Throws the <see cref="MissingConnectionPropertyException"/> if the value is null or empty
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="name">The name of the property to check.</param>
        public static void ThrowIfNullOrEmpty(string value, string name)
        {
            // Null and the empty string both count as missing, so a property set to "" fails the
            // same way as one never set.
            if (string.IsNullOrEmpty(value))
            {
                // The message names the configuration property, so a runbook author can see which
                // connection setting to fill in.
                throw new MissingConnectionPropertyException($"You must provide a value for the configuration property '{name}'.");
            }
        }
    }
}
