/*
 * Named string and integer constants shared by the SQL Server module: the licensing module
 * identifier, the default command timeout, cmdlet and parameter names, parameter set names and the
 * keys looked up in a connection hashtable. SqlServerCommandBase reads the Settings keys from its
 * Connection parameter when it validates the license and builds DatabaseSettings, so changing a
 * value here changes which hashtable entry is read.
 */
namespace Evmeto.SqlServer.Domain
{
    public static class Constants
    {
        /// <summary>
        /// This identifies the SQL Server Module GUID with the Licensing system.
        /// </summary>
        public const string ModuleId = "94A3821F-22A8-4DFE-9F8A-9B9E670C50FA";

        /// <summary>
        /// In seconds; SqlServerCommandBase uses it as the initial value of its CommandTimeout
        /// parameter, so a caller who omits that parameter gets 60.
        /// </summary>
        public const int DefaultCommandTimeout = 60;

        public const string ReturnValue = "ReturnValue";

        public static class Commands
        {
            public const string DeleteRows = "Delete-SqlServerRows";
            public const string InsertRow = "Insert-SqlServerRow";
            public const string UpdateRows = "Update-SqlServerRows";
            public const string RunProcedure = "Run-SqlServerProcedure";
            public const string RunQuery = "Run-SqlServerQuery";
            public const string SelectRows = "Select-SqlServerRows";
        }

        public static class Parameter
        {
            public const string Connection = "Connection";

            public const string CommandTimeout = "Command Timeout";

            public const string ProcedureName = "Procedure Name";

            public const string Command = "Command";

            public const string DescendingOrder = "Descending";

            public const string Offset = "Offset";

            public const string FetchNext = "FetchNext";

            public const string WithTies = "WithTies";

            public const string Percent = "Percent";

            public const string OrderBy = "Order By";

            public const string ColumnName = "Column Name";

            public const string GroupBy = "Group By";

            public const string Distinct = "Distinct";

            public const string Top = "Top";
        }

        public static class ParameterSet
        {
            public const string Default = "Default";

            public const string Offset = "Offset";

            public const string Top = "Top";

            public const string GroupBy = "GroupBy";
        }

        /// <summary>
        /// Keys read from the Connection hashtable; ServerName must be non-empty, and UserName and
        /// Password must be non-empty unless UseWindowsAuthentication, UseManagedIdentity or
        /// UseAzureDefaultCredential converts to true, otherwise CreateDatabaseSettings throws.
        /// </summary>
        public static class Settings
        {
            /// <summary>
            /// A missing or null entry for this key makes ValidateLicense throw before ProcessCmd
            /// runs.
            /// </summary>
            public const string LicenseKey = "LicenseKey";

            public const string ServerName = "ServerName";

            public const string UserName = "UserName";

            public const string Password = "Password";

            public const string UseWindowsAuthentication = "UseWindowsAuthentication";

            public const string UseManagedIdentity = "UseManagedIdentity";

            public const string UseAzureDefaultCredential = "UseAzureDefaultCredential";

            // This is the original name of the setting, but with introduction of Entra capabilities the properties were split out
            // and this property is only to ensure that any existing connection objects still work
            public const string UseMicrosoftEntra = "UseMicrosoftEntra";

            /// <summary>
            /// When this entry is missing or null, CreateDatabaseSettings falls back to a
            /// connection timeout of 60.
            /// </summary>
            public const string ConnectTimeout = "ConnectTimeout";

            public const string ManagedIdentityClientId = "ManagedIdentityClientID";

            public const string TrustServerCertificate = "TrustServerCertificate";
        }

        public static class SmartProperty
        {
            public const string DatabaseName = "Database Name";

            public const string TableName = "Table Name";

            public const string ExecuteMode = "Execute Mode";

            public const string EnableColumnEncryption = "Include Encrypted Columns";
        }
    }
}
