/*
 * Wraps Dynamics service failures in an ApplicationException subtype carrying a message and,
 * optionally, the underlying exception.
 */
namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service
{
    public class DynamicsServiceException : System.ApplicationException
    {
        public DynamicsServiceException(string message) : base(message)
        {
        }
        public DynamicsServiceException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
