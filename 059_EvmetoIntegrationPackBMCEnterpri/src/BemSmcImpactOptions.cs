/*
 * Lists impact state codes as constants, in the same order and spelling as
 * Strings.SmcImpactOptions.
 */
namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager
{
    public sealed class BemSmcImpactOptions
    {
        public const string NotElected = "NOT_ELECTED";
        public const string Elected = "ELECTED";
        public const string NonElectable = "NON_ELECTABLE";
        public const string Attached = "ATTACHED";
        public const string Impacting = "IMPACTING";

        private BemSmcImpactOptions()
        {
        }
    }
}
