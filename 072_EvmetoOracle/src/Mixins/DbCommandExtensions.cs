using System.Data;
using Evmeto.Oracle.Domain;
using Oracle.ManagedDataAccess.Client;

namespace Evmeto.Oracle.Mixins
{
    /// <summary>
    /// Operations on <see cref="OracleCommand"/>. 
    /// </summary>
    public static class DbCommandExtensions
    {
        /// <summary>
        /// Adds a parameter to a DbCommand.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="parameterInfo">The parameter information.</param>
        /// <param name="value">The value.</param>
        /// <returns>OracleParameter.</returns>
        public static OracleParameter AddParameter(this OracleCommand command, ParameterInfo parameterInfo, object? value = null)
        {
            var parameter = command.CreateParameter();

            parameter.Direction = parameterInfo.Direction;
            parameter.ParameterName = parameterInfo.ParameterName;
            parameter.OracleDbType = parameterInfo.ProviderType;

            // Any parameter other than a pure input parameter requires a size.
            if (parameter.Direction != ParameterDirection.Input && parameter.OracleDbType.IsSizeParameterRequired())
                parameter.Size = 32767;

            // Output parameters never take an input value, and a null value leaves Value unset
            // rather than sending DBNull.
            if (parameter.Direction != ParameterDirection.Output && value != null)
                parameter.Value = value;

            command.Parameters.Add(parameter);

            return parameter;
        }

        /// <summary>
        /// Adds an input parameter.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <returns>OracleParameter.</returns>
        public static OracleParameter AddInputParameter( this OracleCommand command, string name, object value)
        {
            var parameter = command.CreateParameter();

            // No OracleDbType is set here, so the provider infers the type from the value.
            parameter.Direction = ParameterDirection.Input;
            parameter.ParameterName = name;
            parameter.Value = value;

            command.Parameters.Add(parameter);

            return parameter;
        }
    }
}
