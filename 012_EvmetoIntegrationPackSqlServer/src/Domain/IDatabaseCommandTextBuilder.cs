namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    /// <summary>
    /// Represents a db command text builder.
    /// </summary>
    public interface IDatabaseCommandTextBuilder
    {
        /// <summary>
        /// Returns the database command text.
        /// </summary>
        /// <returns>Command text.</returns>
        string Build();
    }
}
