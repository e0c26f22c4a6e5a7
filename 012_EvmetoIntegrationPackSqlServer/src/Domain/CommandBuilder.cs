using System;
using Microsoft.Data.SqlClient;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    /// <summary>
    /// Hands a gateway's command to the code that configures it: its text and its parameters.
    /// </summary>
    internal class CommandBuilder : ICommandBuilder, IParameterCollection
    {
        private readonly SqlCommand _command;

        public CommandBuilder(SqlCommand command)
        {
            _command = command;
        }

        public string CommandText
        {
            get { return _command.CommandText; }
            set { _command.CommandText = value; }
        }

        public void ConfigureParameters(Action<IParameterCollection> configureDelegate)
        {
            configureDelegate(this);
        }

        public void AddParameter(SqlParameter parameter)
        {
            _command.Parameters.Add(parameter);
        }
    }
}
