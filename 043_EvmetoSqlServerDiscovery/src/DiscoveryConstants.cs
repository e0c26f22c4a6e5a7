using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    /// <summary>
    /// The keys of the design-time properties that the designers add and the finalizers read.
    /// </summary>
    public static class DesignTimeKeys
    {
        /// <summary>
        /// Designers and finalizers must use these same strings. Changing one would leave the two
        /// sides looking up different keys.
        /// </summary>
        public const string Connection = "Connection";
        public const string CommandTimeout = "Command Timeout";
        public const string DatabaseName = "Database Name";
        public const string TableName = "Table Name";
        /// <summary>
        /// Taken from Constants, so this key has the same spelling as the cmdlet parameter.
        /// </summary>
        public const string ProcedureName = Constants.Parameter.ProcedureName;
        /// <summary>
        /// The text is "Execute Mode", which differs from the enum's name.
        /// </summary>
        public const string ExecutionMode = "Execute Mode";
        public const string IncludeEncryptedColumns = "Include Encrypted Columns";
        public const string ColumnName = Constants.Parameter.ColumnName;
        public const string GroupBy = Constants.Parameter.GroupBy;
        public const string Distinct = Constants.Parameter.Distinct;
    }

    /// <summary>
    /// The connection's properties, as the cmdlets read them from the Connection hashtable.
    /// </summary>
    public static class ConnectionProperties
    {
        /// <summary>
        /// Must match the keys the cmdlets read from the Connection hashtable, so they come from
        /// Constants.Settings.
        /// </summary>
        public const string ServerName = Constants.Settings.ServerName;
        public const string UserName = Constants.Settings.UserName;
        public const string Password = Constants.Settings.Password;
        public const string UseWindowsAuthentication = Constants.Settings.UseWindowsAuthentication;
        public const string UseMicrosoftEntra = Constants.Settings.UseMicrosoftEntra;
        public const string TrustServerCertificate = Constants.Settings.TrustServerCertificate;
    }

    /// <summary>
    /// The ways Invoke-SqlCommand and Invoke-SqlProcedure run; each is also a parameter set.
    /// </summary>
    public enum ExecutionMode
    {
        /// <summary>
        /// Members also serve as parameter set names, so renaming one changes the cmdlet's sets.
        /// ExecuteNonQuery and ExecuteScaler match the switches declared in
        /// InvokeProcedureActivityParameters.
        /// </summary>
        ExecuteQuery,
        ExecuteScaler,
        ExecuteNonQuery
    }

    /// <summary>
    /// The cmdlets' parameter names, as their properties declare them.
    /// </summary>
    public static class CommonParameters
    {
        /// <summary>
        /// nameof makes each value equal to the constant's own name, which is the cmdlet property
        /// name. Renaming a constant changes the parameter name.
        /// </summary>
        public const string Connection = nameof(Connection);
        public const string DatabaseName = nameof(DatabaseName);
        public const string CommandTimeout = nameof(CommandTimeout);
        public const string ProcedureName = nameof(ProcedureName);
    }

    public static class CommandActivityParameters
    {
        /// <summary>
        /// Aliases of CommonParameters, so a shared parameter has one spelling everywhere.
        /// </summary>
        public const string Connection = CommonParameters.Connection;
        public const string DatabaseName = CommonParameters.DatabaseName;
        public const string CommandTimeout = CommonParameters.CommandTimeout;
        public const string TableName = nameof(TableName);
        public const string Filters = nameof(Filters);
        public const string Values = nameof(Values);
    }

    public static class SchemaBasedActivityParameters
    {
        public const string EnableEncryption = nameof(EnableEncryption);
    }

    public static class InsertRowActivityParameters
    {
        public const string CommandTimeout = CommonParameters.CommandTimeout;
    }

    public static class SelectRowsActivityParameters
    {
        public const string Connection = CommonParameters.Connection;
        public const string DatabaseName = CommonParameters.DatabaseName;
        public const string CommandTimeout = CommonParameters.CommandTimeout;
        public const string TableName = CommandActivityParameters.TableName;
        public const string Descending = nameof(Descending);
        public const string OrderBy = nameof(OrderBy);
        public const string Top = nameof(Top);
        public const string Percent = nameof(Percent);
        public const string WithTies = nameof(WithTies);
        public const string Offset = nameof(Offset);
        public const string FetchNext = nameof(FetchNext);
    }

    public static class GetRowCountActivityParameters
    {
        public const string CommandTimeout = CommonParameters.CommandTimeout;
        /// <summary>
        /// The value is "ColumnName" by nameof, set independently of DesignTimeKeys.ColumnName.
        /// </summary>
        public const string ColumnName = nameof(ColumnName);
        public const string Distinct = nameof(Distinct);
        public const string GroupBy = nameof(GroupBy);
    }

    public static class InvokeProcedureActivityParameters
    {
        public const string CommandTimeout = CommonParameters.CommandTimeout;
        public const string ExecuteNonQuery = nameof(ExecuteNonQuery);
        public const string ExecuteScaler = nameof(ExecuteScaler);
    }

    /// <summary>
    /// The cmdlets' parameter set names.
    /// </summary>
    public static class CommandActivityParameterSets
    {
        /// <summary>
        /// Taken from Constants.ParameterSet so they match the cmdlets' declared sets.
        /// </summary>
        public const string Default = Constants.ParameterSet.Default;
    }

    public static class SelectRowsActivityParameterSets
    {
        public const string Offset = Constants.ParameterSet.Offset;
        public const string Top = Constants.ParameterSet.Top;
    }

    public static class GetRowCountActivityParameterSets
    {
        public const string GroupBy = Constants.ParameterSet.GroupBy;
    }
}
