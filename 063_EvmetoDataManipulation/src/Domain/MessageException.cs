/*
 * Serializable exception whose parameterless form carries a fixed default message about building a
 * message body; the other constructors pass a message, an inner exception or serialized state on
 * to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.DataManipulation.Domain
{
    [Serializable]
    public class MessageException : Exception, ISerializable
    {
        #region Constructors
        public MessageException(string message, Exception inner)
            : base(message, inner)
        { }

        public MessageException(string message)
            : base(message)
        { }

        public MessageException()
            : base("Failed to build message body")
        { }

        public MessageException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
        #endregion // Constructors
    }
}
