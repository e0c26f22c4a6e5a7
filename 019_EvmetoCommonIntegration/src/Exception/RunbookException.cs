/*
 * Exception type derived from System.Exception whose constructors hand a message, format arguments
 * or an inner exception to the base class.
 */
using System.Runtime.Serialization;
using Evmeto.Common.Extensions;

namespace Evmeto.Common.Integration.Exception
{
    public class RunbookException : System.Exception
    {
        public RunbookException()
        {
        }

        /// <summary>
        /// A lone message also binds here and is passed through FormatWith; a second argument of
        /// type Exception selects the inner-exception overload instead.
        /// </summary>
        public RunbookException(string message, params object[] arguments)
            : base(message.FormatWith(arguments))
        {
        }

        public RunbookException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Used by runtime serialization to rebuild the exception from stored data.
        /// </summary>
        protected RunbookException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
