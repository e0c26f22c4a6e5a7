/*
 * A serializable exception that only carries a message and an optional inner exception, adding no
 * state of its own beyond what Exception already keeps.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Evmeto.HaloItsm.Internal
{
    /// <inheritdoc />
    [Serializable]
    [SuppressMessage(
        "Microsoft.Design",
        "CA1032:ImplementStandardExceptionConstructors",
        Justification = "")]
    public sealed class InvalidFieldValueException : Exception
    {
        /// <summary />
        public InvalidFieldValueException()
        {
        }

        /// <summary />
        public InvalidFieldValueException(string message)
            : base(message)
        {
        }

        /// <summary />
        public InvalidFieldValueException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Used when an instance is rebuilt from serialized data; the base constructor restores the
        /// message and inner exception. It can be private because the class is sealed.
        /// </summary>
        private InvalidFieldValueException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
