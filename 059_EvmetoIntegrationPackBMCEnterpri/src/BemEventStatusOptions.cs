/*
 * Names the event status codes as constants; Acknowledged maps to the short code ACK rather than
 * the full word.
 */
namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager
{
    public sealed class BemEventStatusOptions
    {
        public const string Open = "OPEN";
        public const string Acknowledged = "ACK";
        public const string Assigned = "ASSIGNED";
        public const string Closed = "CLOSED";
        public const string Blackout = "BLACKOUT";

        private BemEventStatusOptions()
        {
        }
    }
}
