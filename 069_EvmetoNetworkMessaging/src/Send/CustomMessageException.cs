/*
 * Signals a failure while turning the configured message template into a request body, with the
 * usual exception constructors plus the serialization constructor that the Serializable attribute
 * relies on.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.NetworkMessaging.Send
{
    [Serializable]
    public class CustomMessageException : Exception
    {
        public CustomMessageException(string message, Exception inner) 
            : base(message, inner)
        {
        }

        public CustomMessageException(string message) 
            : base(message)
        {
        }

        public CustomMessageException() 
            : base("Failed to build message body")
        {
        }

        public CustomMessageException(SerializationInfo info, StreamingContext context) 
            : base(info, context)
        {
        }
    }
}
