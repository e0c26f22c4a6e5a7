/*
 * A sealed exception type that QueryBuilder throws when a filter value cannot be converted for its
 * field.
 */
using System;

namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    public sealed class ValidationException : Exception
    {
        public ValidationException() { }
        public ValidationException(string message) : base(message) { }
        public ValidationException(string message, Exception innerException) : base(message, innerException) { }
    }
}
