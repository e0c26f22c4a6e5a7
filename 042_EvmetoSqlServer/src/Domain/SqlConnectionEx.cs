namespace Evmeto.SqlServer.Domain
{
    using Microsoft.Data.SqlClient;

    public static class SqlConnectionEx
    {
        /// <summary>
        /// The command is bound to the connection; the caller disposes it.
        /// </summary>
        public static SqlCommand CreateCommand(this SqlConnection connection, string commandText)
        {
            var command = connection.CreateCommand();
            command.CommandText = commandText;
            return command;
        }
    }
}
