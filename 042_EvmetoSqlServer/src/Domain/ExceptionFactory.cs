/*
 * Builds the exceptions this module throws, each with a fixed message meant for the user. Problems
 * with connection settings become ConnectionException, and invalid or conflicting command
 * parameters become DiscoveryException. Data or schema problems found while a command runs become
 * InvalidOperationException.
 */
namespace Evmeto.SqlServer.Domain;

using System;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;


public static class ExceptionFactory
{
    public static Exception EmptyConfigurationFieldException(string name) => new ConnectionException("You must specify a value for the '" + name + "' field in your connection.");

    /// <summary>
    /// Reuses the required-parameter message with the label "Database Name".
    /// </summary>
    public static Exception EmptyDatabaseNameException() => MissingRequiredParameterException("Database Name");

    public static Exception EmptyValuesException() => new InvalidOperationException("You must assign a value to at least one column in the table.");

    public static Exception NullValueNotAllowedException(string tableName, string columnName) => new InvalidOperationException("The column " + columnName + " in table " + tableName + " does not allow NULL values.");

    public static Exception InvalidColumnException(string tableName, string columnName) => new InvalidOperationException("The column '" + columnName + "' is not a valid column for the table '" + tableName + "'.");

    public static Exception InvalidProcedureException(string procedureName, string parameterName) => new InvalidOperationException("The parameter '" + parameterName + "' is not valid for the procedure '" + procedureName + "'.");

    public static Exception MissingRequiredParameterException(string name) => new DiscoveryException("You must provide a value for the required parameter '" + name + "'");

    public static Exception SchemaTableNullException(string tableName) => new InvalidOperationException("Failed to retrieve schema table information for table '" + tableName + "'.");

    /// <summary>
    /// Together these express the paging rules. Top excludes Offset and FetchNext, Percent and
    /// WithTies both need Top, Offset needs an order by, and FetchNext needs Offset.
    /// </summary>
    public static Exception CannotUseTopAndOffset() => new DiscoveryException("You cannot use the 'Top' and 'Offset' parameters at the same time.");

    public static Exception CannotUseTopAndFetchNext() => new DiscoveryException("You cannot use the 'Top' and 'FetchNext' parameters at the same time.");

    public static Exception CannotUsePercentWithoutTop() => new DiscoveryException("The 'Percent' parameter can only be used in conjunction with the 'Top' parameter.");

    public static Exception CannotUseWithTiesWithoutTop() => new DiscoveryException("The 'WithTies' parameter can only be used in conjunction with the 'Top' parameter.");

    public static Exception CannotUseOffsetWithoutOrderBy() => new DiscoveryException("The 'Offset' parameter can only be used in conjunction with the 'Order By' parameter.");

    public static Exception CannotUseFetchNextWithoutOffset() => new DiscoveryException("The 'FetchNext' parameter can only be used in conjunction with the 'Order By' and 'Offset' parameters.");

    /// <summary>
    /// Thrown by DatabaseSettings.ConnectionString. The message uses the user-facing setting names,
    /// not property names such as IntegratedSecurity or ActiveDirectoryInteractive.
    /// </summary>
    public static Exception MissMatchAuthenticationType() => new DiscoveryException("Only one of the following connection settings: UseWindowsAuthentication, UseManagedIdentity, UseAzureDefaultCredential or UseMicrosoftEntra can be set to 'True'.");
}
