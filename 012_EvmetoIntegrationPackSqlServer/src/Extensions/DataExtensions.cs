using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationPack.SqlServer.Data;
using Microsoft.Data.SqlClient;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Extensions
{
    /// <summary>
    /// Helpers over ADO.NET records, commands and the pack's column and parameter descriptions.
    /// </summary>
    public static class DataExtensions
    {
        /// <summary>
        /// One line of comma-separated values; a value holding a comma, quote or line break is
        /// quoted, with its quotes doubled. DBNull gives an empty field.
        /// </summary>
        public static string ToCsv(this IDataRecord record)
        {
            var fields = new string[record.FieldCount];
            for (var i = 0; i < record.FieldCount; i++)
            {
                var text = Convert.ToString(record.IsDBNull(i) ? null : record.GetValue(i), CultureInfo.InvariantCulture) ?? string.Empty;
                fields[i] = text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
            }
            return string.Join(",", fields);
        }

        public static IEnumerable<ColumnInfo> CanBeModified(this IEnumerable<ColumnInfo> columns)
        {
            return columns.Where(column => !column.ReadOnly && !column.Identity);
        }

        /// <summary>
        /// A column may be left out of an insert when it takes NULL or has a default.
        /// </summary>
        public static bool IsOptional(this ColumnInfo column)
        {
            return column.AllowNull || column.HasColumnDefault;
        }

        public static SqlCommand CreateCommand(this SqlConnection connection, string commandText)
        {
            var command = connection.CreateCommand();
            command.CommandText = commandText;
            return command;
        }

        public static SqlParameter CreateParameter(this SqlCommand command, string name)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            return parameter;
        }

        public static SqlParameter AddParameter(this SqlCommand command, ParameterInfo parameterInfo)
        {
            var parameter = command.CreateParameter(parameterInfo.Name);
            parameter.SqlDbType = parameterInfo.ProviderType;
            parameter.Direction = parameterInfo.Direction;
            parameter.Size = parameterInfo.Size;
            command.Parameters.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// Reads the input named after the parameter (without its '@'), converted to the
        /// parameter's type.
        /// </summary>
        public static bool TryGetParameterValue(this IInputCollection inputs, ParameterInfo parameter, out object value)
        {
            var name = parameter.Name.RemoveLeadingAmpersand();
            value = inputs.Contains(name) ? inputs[name].As(parameter.DataType) : null;
            return value != null;
        }

        public static bool TryGetValue(this IInputCollection inputs, string name, out IRuntimeValue value)
        {
            value = inputs.Contains(name) ? inputs[name] : null;
            return value != null;
        }

        public static bool IsNullOrEmpty(this IRuntimeValue value)
        {
            return value == null || string.IsNullOrEmpty(value.AsString());
        }
    }
}
