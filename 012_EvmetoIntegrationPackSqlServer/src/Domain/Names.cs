/*
 * Display labels that also serve as lookup keys. Activities add inputs and outputs under these
 * strings and later read them back with the same constants, so changing a value changes both the
 * label shown and the key that Redesign and Execute share.
 */
namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    public static class Names
    {
        // Application names
        public const string ApplicationName = "Integration Pack for SQL Server";
        public const string ActivityOptions = "SQL Server Options";

        // Connection settings
        public const string DataSource = "Server Name";
        public const string DatabaseName = "Database Name";
        public const string DefaultDatabaseName = "Default Database Name";
        /// <summary>
        /// TableName and TableOrViewName are separate keys: the delete, insert and join activities
        /// use the first, while the monitor, select and update activities use the second.
        /// </summary>
        public const string TableName = "Table Name";
        public const string TableOrViewName = "Table/View Name";
        public const string AuthenticationScheme = "Authentication Scheme";
        public const string UserName = "User Name";
        public const string UserPassword = "Password";
        public const string ConnectTimeout = "Connect Timeout";
        public const string CommandTimeout = "Command Timeout";
        public const string DateTimeFormat = "Date/Time format";

        // common activity parameters
        public const string OrderBy = "Order By";
        /// <summary>
        /// The key for Top is "Select Top", so the label differs from the constant's name.
        /// </summary>
        public const string Top = "Select Top";
        public const string AscendingOrder = "Ascending Order";
        public const string ProcedureName = "Procedure Name";

        // return/output values
        public const string ReturnValue = "Return Value";
        public const string RecordCount = "Record Count";
        public const string SelectedRecords = "Records";
        public const string DatabaseQuery = "SQL Query";

        // internal to activity
        public const string ColumnEncryptionEnabled = "Enable Column Encryption";
        public const string Offset = "Offset";
        public const string FetchNext = "Fetch Next";
        public const string WithTies = "With Ties";
        public const string Percent = "As Percentage";

        public const string TrustServerCertificate = "Trust Server Certificate";
        public const string ManagedIdentityClientId = "Managed Identity Client Id";
        public const string AlwaysEncrypted = "Always Encrypted";
        public const string UseAzureInteractiveInDesigner = "Entra ID Sign-on (Designer only)";

        /// <summary>
        /// The join names are base names only; SelectJoinActivity appends a numbered suffix such as
        /// " (1)" for each join.
        /// </summary>
        public const string JoinName = "Join";
        public const string JoinCondition = "Join Condition";

        public const string JoinType = "Join Type";
        /// <summary>
        /// SelectJoinActivity reads this as an integer and raises it to at least 1.
        /// </summary>
        public const string JoinCount = "Number of Joins";
    }
}
