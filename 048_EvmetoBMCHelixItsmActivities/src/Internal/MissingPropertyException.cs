namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    using System;

    /// <summary>
    /// Exception for missing input data to a Helix activity
    /// </summary>
    public sealed class MissingPropertyException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MissingPropertyException"/> class.
        /// </summary>
        public MissingPropertyException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingPropertyException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public MissingPropertyException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingPropertyException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public MissingPropertyException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Throws the <see cref="MissingPropertyException"/> if the value is null or empty
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="name">The name of the property to check.</param>
        public static void ThrowIfNullOrEmpty(string value, string name)
        {
            // Like the connection version, this treats null and "" alike as missing.
            if (string.IsNullOrEmpty(value))
            {
                throw new MissingPropertyException($"You must provide a value for the required input '{name}'");
            }
        }
    }
}
