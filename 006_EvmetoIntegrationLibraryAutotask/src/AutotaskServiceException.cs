/*
 * The exception AutotaskService throws for HTTP failures and empty replies. It has the standard
 * constructor set, including the serialization constructor that [Serializable] needs.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationLibrary.Autotask.Service
{
    [Serializable]
    public class AutotaskServiceException : Exception
    {
        public AutotaskServiceException()
        {
        }

        public AutotaskServiceException(string message)
            : base(message)
        {
        }

        protected AutotaskServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public AutotaskServiceException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
