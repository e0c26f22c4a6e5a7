/*
 * String keys shared by configuration properties, discovery fields and designed parameters across
 * the discovery classes.
 */
namespace Evmeto.Oracle.Domain
{
    public static class Names
    {
        /// <summary>
        /// Each nameof constant holds its own identifier text; for example, HostName is "HostName".
        /// </summary>
        public const string LicenseKey = nameof(LicenseKey);
        public const string HostName = nameof(HostName);
        public const string Port = nameof(Port);
        public const string UserName = nameof(UserName);
        public const string Password = nameof(Password);
        public const string ConnectTimeout = nameof(ConnectTimeout);
        public const string ServiceName = nameof(ServiceName);
        /// <summary>
        /// These hold spaced text instead, and Percent holds "Percentage", so a key's text can
        /// differ from the constant's name. Changing a value changes the key that every lookup
        /// uses.
        /// </summary>
        public const string TableName = "Table Name";
        public const string ProcedureName = "Procedure Name";
        public const string TableOrViewName = "Table/View Name";
        public const string ShowAll = "Show All";
        public const string Connection = nameof(Connection);
        public const string CommandTimeout = "Command Timeout";
        public const string Descending = nameof(Descending);
        public const string OrderBy = "Order By";
        public const string Top = nameof(Top);
        public const string Command = nameof(Command);
        public const string ExecuteMode = "Execute Mode";
        public const string Offset = nameof(Offset);
        public const string Percent = "Percentage";
        public const string WithTies = "With Ties";
    }
}
