/*
 * Turns an HRESULT into a message from ErrorMessages, falling back to a generic server message
 * when the lookup yields null or empty.
 */
namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service
{
    public static partial class DynamicsCrmErrorCodes
    {
        public static string GetErrorMessage(int hResult)
        {
            var msg = ErrorMessages[hResult] as string;
            if (string.IsNullOrEmpty(msg)) msg = "Server was unable to process request.";
            return msg;
        }
    }
}
