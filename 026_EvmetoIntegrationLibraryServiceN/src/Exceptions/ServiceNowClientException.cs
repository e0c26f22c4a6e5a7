/*
 * Declares an ApplicationException subtype whose three constructors pass no arguments, a message,
 * or a message with its inner exception straight to the base class.
 */
using System;

namespace Evmeto.IntegrationLibrary.ServiceNow.Exceptions
{
    public class ServiceNowClientException : System.ApplicationException
    {
        public ServiceNowClientException() : base() { }

        public ServiceNowClientException(string message) : base(message) { }

        public ServiceNowClientException(string message, Exception innerException) : base(message, innerException) { }
    }
}
