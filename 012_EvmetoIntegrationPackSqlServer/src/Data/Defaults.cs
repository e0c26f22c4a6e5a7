/*
 * Fallback constants; the date format has a literal T, a 24-hour clock and no time zone.
 */
namespace Evmeto.IntegrationPack.SqlServer.Data
{
    public static class Defaults
    {
        public const int CommandTimeout = 30;

        public const string OrchestratorDateTimeFormat = "yyyy-MM-ddTHH:mm:ss";
        public const string JoinType = "INNER JOIN";
    }
}
