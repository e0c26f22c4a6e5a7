/*
 * Labels for the ways a close can pick its target: by request ID or by input object.
 */
namespace Evmeto.ServiceDeskPlus.Model
{
    internal static class CloseBy
    {
        public const string RequestId = "Request ID";
        public const string InputObject = "Input Object";
    }
}
