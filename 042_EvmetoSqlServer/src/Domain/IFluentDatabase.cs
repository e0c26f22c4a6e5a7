using System;
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;
// ReSharper disable UnusedMemberInSuper.Global

namespace Evmeto.SqlServer.Domain
{
    /// <summary>
    /// This represents an abstraction of a fluent API that allows a user to query databases of a SQL server.
    /// It can also execute the queries against the SQL
    /// </summary>
    public interface IFluentDatabase
    {
		/// <summary>
		/// Deletes a row from a table in the database.
		/// </summary>
		/// <param name="tableName">
		/// Name of the table from which to delete a row
		/// </param>
		/// <param name="configureDelegate">
		/// A delegate to configure the command to be executed.
		/// </param>
		/// <returns>
		/// The number of rows deleted
		/// </returns>
		int DeleteFrom(string tableName, Action<IDeleteCommandBuilder> configureDelegate);

        /// <summary>
        /// Gets all the information about a stored procedure
        /// </summary>
		ProcedureInfo GetProcedure(string name);

		/// <summary>
		/// Gets the schema of a table, which includes its columns, properties, column encryption CMK etc.
		/// </summary>
		/// <param name="name">
		/// The name of the table which schema to retrieve
		/// </param>
		/// <returns>
		/// An instance of <see cref="SchemaTable"/>
		/// </returns>
		SchemaTable GetSchemaTable(string name);

		/// <summary>
		/// Insert a row into a table in the database
		/// </summary>
		/// <param name="tableName">
		/// Name of the table to insert the row into.
		/// </param>
		/// <param name="configureDelegate">
		/// A configuration delegate
		/// </param>
		/// <returns>
		/// An identity field returned by the insert command.
		/// </returns>
		object InsertInto(string tableName, Action<IInsertCommandBuilder> configureDelegate);

		/// <summary>
		/// Invokes a stored procedure against the database given the name of the procedure.
		/// </summary>
		/// <param name="procedureName">
		/// The name of the stored procedure to invoke
		/// </param>
		/// <returns>
		/// An instance of <see cref="IFluentProcedure"/> that allow further configuration of the stored procedure call.
		/// </returns>
		IFluentProcedure InvokeProcedure(string procedureName);

		/// <summary>
		/// Lists all the database names on the SQL server
		/// </summary>
		/// <returns>
		/// A list of database names
		/// </returns>
		IEnumerable<string> ListDatabaseNames();

        /// <summary>
        /// Lists all the names of the stored procedures in the database.
        /// </summary>
        /// <returns>
        /// A list of the names of the stored procedures in the database.
        /// </returns>
		IEnumerable<string> ListProcedureNames();

		/// <summary>
		/// Lists all the names of the tables and views in the database.
		/// </summary>
		/// <returns>
		/// A list of table and view names.
		/// </returns>
		IEnumerable<string> ListTableAndViewNames();

        /// <summary>
        /// Lists all the names of the tables in the database.
        /// </summary>
        /// <returns>
        /// A list of table names.
        /// </returns>
		IEnumerable<string> ListTableNames();

        /// <summary>
        /// Selects a row from a table in a database
        /// </summary>
        /// <param name="tableName">
        /// Name of the table to select the row from.
        /// </param>
        /// <param name="configureDelegate">
        /// A delegate or lambda function to configure the SELECT query.
        /// </param>
        /// <returns>
        /// Row(s) selected from the table in the database.
        /// </returns>
        IEnumerable<PSObject> SelectRows(string tableName, Action<ISelectCommandBuilder> configureDelegate);

		/// <summary>
		/// Updates a row and its value in a table in the database
		/// </summary>
		/// <param name="tableName">
		/// Name of the table containing the row to update
		/// </param>
		/// <param name="configureDelegate">
		/// Configuration delegate
		/// </param>
		/// <returns>
		/// Number of rows updated.
		/// </returns>
		int Update(string tableName, Action<IUpdateCommandBuilder> configureDelegate);

		/// <summary>
		/// Executes a raw SQL command against the database
		/// </summary>
		/// <param name="commandText">Command text to execute</param>
		/// <param name="commandTimeout">A timeout in seconds for the command to execute. Defaults to 60s.</param>
		/// <param name="parameters">Parameters to use in the command</param>
		/// <returns>
		/// The number of rows affected by the query.
		/// </returns>
		int ExecuteNonQuery(string commandText, int? commandTimeout = null, IEnumerable<ParameterValue> parameters = null);

		/// <summary>
		/// Executes a raw SQL query against the database.
		/// </summary>
		/// <param name="commandText">Command text to execute</param>
		/// <param name="commandTimeout">A timeout in seconds for the command to execute. Defaults to 60s.</param>
		/// <param name="parameters">Parameters to use in the command</param>
		/// <returns>
		/// the result of the query execution.
		/// </returns>
		IEnumerable<PSObject> ExecuteQuery(string commandText, int? commandTimeout = null, IEnumerable<ParameterValue> parameters = null);

		/// <summary>
		/// Executes a raw SQL command against the database that returns a scaler result
		/// </summary>
		/// <param name="commandText">the command to execute</param>
		/// <param name="commandTimeout">A timeout in seconds for the command to execute. Defaults to 60s.</param>
		/// <param name="parameters">Parameters to use in the command</param>
		/// <returns>
		/// The result of the scaler query.
		/// </returns>
		object ExecuteScaler(string commandText, int? commandTimeout = null, IEnumerable<ParameterValue> parameters = null);

		/// <summary>
		/// Returns a count of rows for a given table, in accordance with a passed projection expression, filter and GROUP BY clause.
		/// </summary>
		/// <param name="tableName">Name of the table to query</param>
		/// <param name="configureDelegate">Configuration delegate, allowing the caller to specify filter, aggregation, or grouping.</param>
		/// <returns>A count of rows in the table, after filtering and with optional grouping.</returns>
		long GetRowCount(string tableName, Action<IGetRowCountCommandBuilder> configureDelegate);

		/// <summary>
		/// Returns the count of rows for a given table, grouped by the specified grouping expression, and updated
		/// to include any providing filtering expressions.
		/// </summary>
		/// <param name="tableName">Name of the table to query</param>
		/// <param name="configureDelegate">Configuration delegate, allowing the caller to specify filter, aggregation, or grouping.</param>
		/// <returns>A collection of row counts, grouped by the passed in expression, with each count being the result of the sum in
		/// the projection expression.</returns>
		IEnumerable<long> GetGroupedRowCount(string tableName, Action<IGetRowCountCommandBuilder> configureDelegate);
	}
}
