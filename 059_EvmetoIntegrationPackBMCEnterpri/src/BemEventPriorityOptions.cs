/*
 * Maps readable priority names to the priority codes, where PRIORITY_1 is the highest and
 * PRIORITY_5 the lowest.
 */
namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager
{
    // See BEM Event Options Help
    public sealed class BemEventPriorityOptions
    {
        public const string Lowest = "PRIORITY_5";
        public const string Low = "PRIORITY_4";
        public const string Moderate = "PRIORITY_3";
        public const string High = "PRIORITY_2";
        public const string Highest = "PRIORITY_1";

        private BemEventPriorityOptions()
        {
        }
    }
}
