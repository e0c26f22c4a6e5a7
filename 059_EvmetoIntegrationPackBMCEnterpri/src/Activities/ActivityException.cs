/*
 * Defines the exception that activities throw to the framework, with the standard constructor set,
 * including the serialization constructor needed by the Serializable attribute.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities
{
    [Serializable]
    public class ActivityException : Exception
    {
        public ActivityException()
        {
        }

        public ActivityException(string message)
            : base(message)
        {
        }

        public ActivityException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ActivityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
