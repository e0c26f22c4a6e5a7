/*
 * Gives the event subcategory codes as constants; the values and their order match
 * Strings.EventSubcategoryOptions, which has to be edited alongside this class.
 */
namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager
{
    // See BEM Event Options Help
    public sealed class BemEventSubcategoryOptions
    {
        public const string Other = "OTHER";
        public const string Application = "APPLICATION";
        public const string Database = "DATABASE";
        public const string Network = "NETWORK";
        public const string System = "SYSTEM";
        public const string UserTransactions = "USER_TRANSACTIONS";

        private BemEventSubcategoryOptions()
        {
        }
    }
}
