/*
 * Holds the NO and YES codes, matching Strings.YesNoOptions.
 */
namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager
{
    public sealed class BemYesNoOptions
    {
        public const string No = "NO";
        public const string Yes = "YES";

        private BemYesNoOptions()
        {
        }
    }
}
