/*
 * Exception that QueryBuilder raises when a filter value can't be converted for its field, using
 * the message-only constructor. The three constructors follow the standard Exception pattern.
 */
using System;

namespace Evmeto.BMC.Helix.Itsm.Internal
{
    public sealed class ValidationException : Exception
    {
        public ValidationException()
        {
        }

        public ValidationException(string message)
            : base(message)
        {
        }

        public ValidationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
