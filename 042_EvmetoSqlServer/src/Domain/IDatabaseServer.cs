using System.Collections.Generic;

namespace Evmeto.SqlServer.Domain
{
    /// <summary>
    /// This represents an abstraction over a SQL Server database engine.
    /// </summary>
    public interface IDatabaseServer
    {
        /// <summary>
        /// Lists the name of all the databases if the SQL server.
        /// </summary>
        /// <returns>
        /// A list of database names.
        /// </returns>
        List<string> ListDatabaseNames();

        /// <summary>
        /// Lists the names of all the tables and views in a given database
        /// </summary>
        /// <param name="databaseName">
        /// Name of the database
        /// </param>
        /// <returns>
        /// A list of table or view names in the specified database.
        /// </returns>
        List<string> ListTableAndViewNames(string databaseName);

        /// <summary>
        /// This method returns a schema table for the specified table in the specified database.
        /// </summary>
        /// <param name="databaseName">
        /// The name of the database that contains the specified table
        /// </param>
        /// <param name="tableName">
        /// The name of the table or view in the database
        /// </param>
        /// <param name="alwaysEncrypted">
        /// This indicates whether to retrieve the table's schema with its always encrypted properties intact.
        /// </param>
        /// <returns>
        /// An instance of <see cref="SchemaTable"/>
        /// </returns>
        SchemaTable GetSchemaTable(string databaseName, string tableName, bool alwaysEncrypted = false);

        /// <summary>
        /// Lists all the stored procedure in a database.
        /// </summary>
        /// <param name="databaseName">
        /// The name of the database to list the stored procedures from.
        /// </param>
        /// <returns>
        /// A list of stored procedures in the database.
        /// </returns>
        List<string> ListProcedureNames(string databaseName);

        /// <summary>
        /// Gets the procedure information for a stored procedure in a database.
        /// </summary>
        /// <param name="databaseName">
        /// Name of the database that contains the stored procedure.
        /// </param>
        /// <param name="procedureName">
        /// Name of the stored procedure whose details are being retrieved.
        /// </param>
        /// <returns>
        /// An instance of <see cref="ProcedureInfo"/>
        /// </returns>
        ProcedureInfo GetProcedure(string databaseName, string procedureName);
    }
}
