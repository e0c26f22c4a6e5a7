/*
 * Exception type raised by the web service wrapper methods, holding a message that describes the
 * failed call and, where given, the original exception as its inner exception. The protected
 * constructor supports serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService
{
    /// <summary>
    /// This exception type is returned form various webservice method calls
    /// </summary>
    [Serializable]
    public class WebServiceException : System.Exception
    {
        public WebServiceException() { }
        public WebServiceException(string message) : base(message) { }
        public WebServiceException(string message, Exception inner) : base(message, inner) { }
        protected WebServiceException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }
}
