/*
 * Labels for the ways an add can pick its target: by request ID or by input object.
 */
namespace Evmeto.ServiceDeskPlus.Model
{
    internal static class AddBy
    {
        public const string RequestId = "Request ID";
        public const string InputObject = "Input Object";
    }
}
