/*
 * A serializable exception with the standard constructors, including the protected one used for
 * deserialization; it adds no members to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain
{
    [Serializable]
    public class ValidationException : Exception
    {
        public ValidationException()
        {
        }

        public ValidationException(string message)
            : base(message)
        {
        }

        public ValidationException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ValidationException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
