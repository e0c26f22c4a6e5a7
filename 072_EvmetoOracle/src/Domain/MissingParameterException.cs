/*
 * Exception type signalling a missing parameter, with the three standard constructors: none, a
 * message, and a message plus an inner exception.
 */
using System;

namespace Evmeto.Oracle.Domain
{
    public class MissingParameterException : Exception
    {
        public MissingParameterException()
        {
        }

        public MissingParameterException(string message)
            : base(message)
        {
        }

        public MissingParameterException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
