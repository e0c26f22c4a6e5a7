using System;
using System.Runtime.Serialization;

namespace Evmeto.HaloItsm.Internal
{
    /// <inheritdoc />
    [Serializable]
    public sealed class InvalidTicketTypeException : Exception
    {
        /// <summary />
        public InvalidTicketTypeException()
        {
        }

        /// <summary />
        public InvalidTicketTypeException(string message)
            : base(message)
        {
        }

        /// <summary />
        public InvalidTicketTypeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary />
        public InvalidTicketTypeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
