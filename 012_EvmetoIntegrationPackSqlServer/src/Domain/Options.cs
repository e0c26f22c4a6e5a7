namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    /// <summary>
    /// The choices the designer offers in list browsers.
    /// </summary>
    public static class Options
    {
        public static readonly string[] JoinType =
        {
            Data.Defaults.JoinType, "LEFT OUTER JOIN", "RIGHT OUTER JOIN", "FULL OUTER JOIN"
        };
    }
}
