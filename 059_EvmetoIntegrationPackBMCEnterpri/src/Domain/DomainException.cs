/*
 * The domain code throws this exception for invalid filter values, unsupported relations, bad slot
 * types and lock timeouts. Its protected constructor supports deserialization under the
 * [Serializable] attribute.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain
{
    [Serializable]
    public class DomainException : Exception
    {
        public DomainException()
        {
        }

        public DomainException(string message)
            : base(message)
        {
        }

        public DomainException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected DomainException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
