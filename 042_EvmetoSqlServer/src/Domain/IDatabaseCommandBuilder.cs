namespace Evmeto.SqlServer.Domain
{
    /// <summary>
    /// This represents an abstraction over a type of builder that builds SQL commands to be
    /// executed against a SQL server database.
    /// </summary>
    public interface IDatabaseCommandBuilder
    {
        /// <summary>
        /// This represents the command timeout for an <see cref="IDatabaseCommandBuilder"/> to
        /// write to the database.
        /// </summary>
        int? CommandTimeout { get; set; }
    }
}
