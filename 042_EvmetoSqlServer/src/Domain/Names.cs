/*
 * Shared string constants for activity names, connection property keys and the names used at
 * design time and in the generated commands. Design values are the labels shown to users,
 * Parameter values are command argument names, and finalizers translate from one to the other.
 */
namespace Evmeto.SqlServer.Domain
{
    public static class Names
    {
        public const string DeleteRows = "Delete-SqlServerRows";
        public const string InsertRow = "Insert-SqlServerRow";
        public const string UpdateRows = "Update-SqlServerRows";
        public const string RunProcedure = "Run-SqlServerProcedure";
        public const string RunQuery = "Run-SqlServerQuery";
        public const string SelectRows = "Select-SqlServerRows";

        public const string LicenseKey = "LicenseKey";
        /// <summary>
        /// These keys, together with UseWindowsAuthentication, are read from the properties
        /// dictionary when connection settings are built.
        /// </summary>
        public const string ServerName = "ServerName";
        public const string UserName = "UserName";
        public const string Password = "Password";

        public const string UseWindowsAuthentication = "UseWindowsAuthentication";
        public const string ConnectTimeout = "ConnectTimeout";

        public const string WindowsAuthentication = "WindowsAuthentication";
        public const string SqlAuthentication = "SqlAuthenticaion";

        public const string RecordCount = "RecordCount";
        public const string ReturnValue = "ReturnValue";

        /// <summary>
        /// Stored as text, like every other value here: "30".
        /// </summary>
        public const string ConnectTimeoutDefault = "30";

        /// <summary>
        /// Also used as the design-time label for the procedure choice.
        /// </summary>
        public const string ProcedureName = "Procedure Name";

        public const string Command = "Command";

        public const string DescendingOrder = "Descending";
        public const string OrderBy = "Order By";
        public const string Top = "Top";

        /// <summary>
        /// Labels with spaces, used as property and parameter names on the design form; finalizers
        /// read properties back by these names.
        /// </summary>
        public static class Design
        {
            public const string Connection = "Connection";
            public const string CommandTimeout = "Command Timeout";
            public const string DatabaseName = "Database Name";
            public const string TableName = "Table Name";
            public const string TableOrViewName = "Table/View Name";
            public const string ExecuteMode = "Execute Mode";
            public const string EnableColumnEncryption = "Include Encrypted Columns";
        }

        /// <summary>
        /// Each nameof value equals its identifier, so DatabaseName is "DatabaseName" while
        /// Design.DatabaseName is "Database Name".
        /// </summary>
        public static class Parameter
        {
            public const string Connection = "Connection";
            public const string DatabaseName = nameof(DatabaseName);
            public const string ProcedureName = nameof(ProcedureName);
            public const string TableName = nameof(TableName);
            public const string CommandTimeout = nameof(CommandTimeout);
            public const string EnableColumnEncryption = nameof(EnableColumnEncryption);
            public const string Filters = nameof(Filters);
            public const string Values = nameof(Values);
            public const string Descending = nameof(Descending);
            public const string Top = nameof(Top);
            public const string OrderBy = nameof(OrderBy);
            public const string Command = nameof(Command);
        }

        /// <summary>
        /// Name of the parameter set used by the update finalizer; the insert finalizer passes the
        /// literal "Default".
        /// </summary>
        public static class ParameterSet
        {
            public const string Default = nameof(Default);
        }
    }
}
