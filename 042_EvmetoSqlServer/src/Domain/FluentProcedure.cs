namespace Evmeto.SqlServer.Domain
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Management.Automation;
    using Microsoft.Data.SqlClient;

    /// <summary>
    /// Calls one stored procedure: the values given are matched to its parameters by name (with or
    /// without '@', in any case) and converted to their types; parameters given no value are sent
    /// as NULL.
    /// </summary>
    public sealed class FluentProcedure : IFluentProcedure
    {
        /// <summary>
        /// One converter is shared by all instances.
        /// </summary>
        private static readonly SqlValueConverter ValueConverter = new SqlValueConverter();
        private readonly string _connectionString;
        private readonly ProcedureInfo _procedure;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// In seconds, as SqlCommand takes it; 0 means no limit.
        /// </summary>
        private int _timeout = 30;

        public FluentProcedure(string connectionString, ProcedureInfo procedure)
        {
            _connectionString = connectionString;
            _procedure = procedure;
        }

        public IFluentProcedure Timeout(int value)
        {
            _timeout = value;
            return this;
        }

        public IFluentProcedure Values(Hashtable values)
        {
            // A null table adds nothing; keys are taken by ToString.
            foreach (DictionaryEntry entry in values ?? new Hashtable())
            {
                WithParameter(entry.Key.ToString(), entry.Value);
            }

            return this;
        }

        public IFluentProcedure WithParameter(string name, object value)
        {
            var key = name.TrimStart('@');
            // Fails before anything is sent if no parameter that is not IsReadOnly matches; all
            // leading '@' are ignored on both sides.
            if (!_procedure.Parameters.Any(x => string.Equals(x.Name.TrimStart('@'), key, StringComparison.OrdinalIgnoreCase) && !x.IsReadOnly))
            {
                throw ExceptionFactory.InvalidProcedureException(_procedure.Name, name);
            }

            _values[key] = value;
            return this;
        }

        /// <summary>
        /// Returns one object holding the output parameters and the return value, named without '@'.
        /// </summary>
        public PSObject ExecuteNonQuery()
        {
            return Execute(command =>
            {
                command.ExecuteNonQuery();
                var result = new PSObject();
                foreach (SqlParameter parameter in command.Parameters)
                {
                    if (parameter.HasOutput())
                    {
                        // DBNull comes back as null.
                        result.Properties.Add(new PSNoteProperty(parameter.ParameterName.TrimStart('@'), parameter.Value == DBNull.Value ? null : parameter.Value));
                    }
                }

                return result;
            });
        }

        public IEnumerable<PSObject> ExecuteQuery()
        {
            return Execute(command =>
            {
                // Rows are buffered here, because the connection is disposed as soon as the
                // delegate returns.
                using (var reader = command.ExecuteReader())
                {
                    var rows = new List<PSObject>();
                    while (reader.Read())
                    {
                        rows.Add(reader.ToPsObject());
                    }

                    return rows;
                }
            });
        }

        public object ExecuteScaler()
        {
            // Returns the first column of the first row, or null when there are no rows; a NULL
            // value comes back as DBNull.
            return Execute(command => command.ExecuteScalar());
        }

        private T Execute<T>(Func<SqlCommand, T> execute)
        {
            // Each call opens and closes its own connection, so the delegate must finish with the
            // command before returning.
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = _procedure.Name;
                    command.CommandTimeout = _timeout;
                    // Every parameter is added in the procedure's order; an input given no value
                    // is sent as NULL, which overrides any default the procedure declares.
                    foreach (var info in _procedure.Parameters)
                    {
                        var parameter = command.AddParameter(info);
                        if (parameter.AcceptsInput())
                        {
                            // Converted to the parameter's declared type, looked up by the name
                            // without '@'.
                            parameter.Value = _values.TryGetValue(info.Name.TrimStart('@'), out var value)
                                ? ValueConverter.Convert(value, info.DataType)
                                : DBNull.Value;
                        }
                    }

                    return execute(command);
                }
            }
        }
    }
}
