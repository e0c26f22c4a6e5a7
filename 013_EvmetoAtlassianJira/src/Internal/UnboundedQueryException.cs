/*
 * Internal exception type with the usual message, inner-exception and serialization constructors;
 * it holds no state beyond its base exception.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.Atlassian.Jira.Internal
{
    [Serializable]
    internal sealed class UnboundedQueryException : Exception
    {
        public UnboundedQueryException()
        {
        }

        public UnboundedQueryException(string message)
            : base(message)
        {
        }

        public UnboundedQueryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets the serializable type be rebuilt from serialized data through the base constructor.
        /// </summary>
        public UnboundedQueryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
