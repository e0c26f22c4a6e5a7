/*
 * Collects column values for one row and builds a parameterised INSERT. For tables with an
 * identity column, SCOPE_IDENTITY is appended so that Execute can return the new identity value.
 * Other tables return DBNull. Values arrive through Set or Values, and building the text turns
 * each stored value into an @P parameter.
 */
using System;
using System.Linq;
using System.Text;

namespace Evmeto.SqlServer.Domain
{
    public class FluentInsertCommand : FluentCommandBase, IFluentInsertCommand, IDatabaseCommandBuilder
    {
        public FluentInsertCommand(DatabaseSettings settings, SchemaTable table)
            : base(settings, table)
        {
        }

        /// <summary>
        /// On an identity table, ExecuteScaler returns the value from SELECT SCOPE_IDENTITY().
        /// Otherwise the affected-row count is discarded and DBNull.Value is returned.
        /// </summary>
        public object Execute(int? commandTimeout = default)
        {
            if (HasIdentityColumn)
            {
                return ExecuteScaler(commandTimeout);
            }

            ExecuteNonQuery(commandTimeout);

            return DBNull.Value;
        }

        public IFluentSet<IFluentInsertCommand> Set(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Name cannot be null or empty.");
            }

            return new FluentSet<IFluentInsertCommand>(this, name);
        }

        /// <summary>
        /// Each hashtable key goes through Set, so an empty key throws ArgumentException.
        /// </summary>
        public IFluentInsertCommand Values(System.Collections.Hashtable values)
        {
            foreach (string key in values.Keys)
            {
                Set(key).To(values[key]);
            }

            return this;
        }

        protected override string BuildCommandText()
        {
            // An insert with no stored values is rejected rather than producing an empty column
            // list.
            if (ParameterValues.Count == 0)
            {
                throw ExceptionFactory.EmptyValuesException();
            }

            var command = new StringBuilder("INSERT INTO ")
                            .Append(TableName);

            // Parameters are added while this join enumerates the values. The column list below
            // enumerates the same unchanged dictionary, so the nth column lines up with the nth
            // parameter, as in (A, B) VALUES (@P0, @P1).
            string parameterList = string.Join(
                                            ", ",
                                            ParameterValues.Select(x =>
                                            {
                                                ColumnInfo columnInfo = GetColumn(x.Key);
                                                return AddInputParameter(columnInfo, x.Value);
                                            }));

            string columnNames = string.Join(
                                            ", ",
                                            ParameterValues.Select(x => StringEx.ToQualifiedName(x.Key)));

            command.Append(" (")
                    .Append(columnNames)
                    .Append(") VALUES (")
                    .Append(parameterList)
                    .Append(");");

            if (HasIdentityColumn)
            {
                command.Append("SELECT SCOPE_IDENTITY();");
            }

            return command.ToString();
        }
    }
}
