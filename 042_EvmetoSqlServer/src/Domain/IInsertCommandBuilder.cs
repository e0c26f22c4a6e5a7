using System;

namespace Evmeto.SqlServer.Domain
{
    /// <summary>
    /// This represents a builder for building an INSERT SQL query against a SQL server database.
    /// </summary>
    public interface IInsertCommandBuilder : IDatabaseCommandBuilder
	{
		/// <summary>
		/// this method allows the configuration of columns to be inserted and the values
		/// to be inserted into those columns.
		/// </summary>
		/// <param name="configureDelegate">
		/// the configuration delegate to configure the insert command 
		/// </param>
		void ConfigureValues(Action<IValueCollection> configureDelegate);
    }
}
