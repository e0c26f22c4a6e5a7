using Evmeto.IntegrationPack.SqlServer.Data;
using Evmeto.IntegrationPack.SqlServer.Extensions;
using Evmeto.Common.Integration.Activity.Null;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    /// <summary>
    /// Collects the inputs, filters and outputs for one redesign of an activity screen. Call
    /// WithTable and Join first, because the filter, output and field methods read _table and
    /// _joins.
    /// </summary>
    public class DesignContext : ITableDesignContext
    {
        private readonly IActivityDesigner _designer;
        private readonly Dictionary<string, IRuntimeValue> _inputs;
        private readonly IDatabaseGateway _database;

        private readonly List<SchemaTable> _joins = new List<SchemaTable>();
        /// <summary>
        /// Starts as SchemaTable.Empty, so the Add methods work before WithTable is called.
        /// </summary>
        private SchemaTable _table = SchemaTable.Empty;

        internal DesignContext(IActivityDesigner designer, IRedesignRequest request, IDatabaseGateway database)
        {
            _designer = designer;
            // The inputs are copied into a new dictionary, so SetInputValue changes only this
            // context and never the request. A duplicate key in RedesignInputs makes ToDictionary
            // throw.
            _inputs = request.RedesignInputs.ToDictionary(x => x.Key, x => x.Value);
            // True only when this redesign was started by a change to the "Database Name"
            // property.
            DatabaseChanged = request.ChangedPropertyName == "Database Name";
            _database = database;
        }

        public bool DatabaseChanged { get; private set; }
        public bool AlwaysEncrypted { get; set; }

        /// <summary>
        /// Adds the value to the inputs so it will appear on the screen.
        /// </summary>
        public void SetInputValue(string name, string value)
        {
            _inputs[name] = new RuntimeValue(value);
        }

        /// <summary>
        /// Sets the value of the named input to an empty string.
        /// </summary>
        public void ClearInputValue(string name)
        {
            SetInputValue(name, string.Empty);
        }

        /// <summary>
        /// Adds a filter for each searchable column in the current table (and any joined tables).
        /// </summary>
        public ITableDesignContext AddFilters()
        {
            // Encrypted columns from joined tables are kept only with AlwaysEncrypted on and
            // deterministic encryption. The Where is applied only to the joined columns, not to
            // _table's columns.
            foreach (var column in _table.SearchableColumns.Concat(_joins.SelectMany(x => x.SearchableColumns).Where(c => !c.IsEncrypted || (AlwaysEncrypted && c.EncryptionType == EncryptionType.Deterministic))))
            {
                AddFilter(column);
            }

            return this;
        }

        /// <summary>
        /// Adds an output for each column in the current table (and any joined tables).
        /// </summary>
        public ITableDesignContext AddOutputs()
        {
            // The encryption check also applies only to the joined columns. Columns from _table
            // are all added.
            AddOutputs(_table.Columns.Concat(_joins.SelectMany(x => x.Columns).Where(c => !c.IsEncrypted || AlwaysEncrypted)));

            return this;
        }

        /// <summary>
        /// Adds an input for each column in the current table.
        /// </summary>
        public ITableDesignContext AddInputsForInsert()
        {
            // Only columns that CanBeModified become inputs. Encrypted ones are included only when
            // AlwaysEncrypted is set.
            foreach (var column in _table.Columns.CanBeModified()
                .Where(c => !c.IsEncrypted || AlwaysEncrypted))
            {
                var input = AddInput(column);
                if (column.IsOptional())
                {
                    input.NotRequired();
                }
            }

            // The identity column is added as an output and never as an input.
            if (_table.HasIdentityColumn)
            {
                AddOutput(_table.IdentityColumn);
            }

            return this;
        }

        /// <summary>
        /// Adds an input for each column in the current table (and any joined tables) that is not an identity column.
        /// </summary>
        public ITableDesignContext AddInputsForUpdate()
        {
            // Every input here is optional, so an update can change any subset of the columns.
            AddOptionalInputs(_table.Columns.CanBeModified().Where(c => !c.IsEncrypted || AlwaysEncrypted));
            return this;
        }

        /// <summary>
        /// Adds the database name input with a dropdown.
        /// </summary>
        public void AddDatabaseBrowser()
        {
            var input = AddInput("Database Name");
            input.WithListBrowser(_database.GetDatabaseNames());
            input.WithRedesign();
        }

        /// <summary>
        /// Adds a required input that contains the tables in a database.
        /// </summary>
        public IActivityInput AddTableBrowser(string name)
        {
            // A NullActivityInput is returned so callers can keep chaining calls without a null
            // check.
            if (GetInputValue("Database Name").IsNullOrEmpty())
            {
                // Redesign might not have added the Database Name yet, so wait until it does
                return new NullActivityInput();
            }

            var input = AddInput(name);
            input.WithListBrowser(_database.GetTableNames());
            input.WithRedesign();
            return input;
        }

        /// <summary>
        /// Adds a required input that contains the tables and views in a database.
        /// </summary>
        public void AddTableAndViewBrowser(string name)
        {
            if (GetInputValue("Database Name").IsNullOrEmpty())
            {
                // Redesign might not have added the Database Name yet, so wait until it does
                return;
            }

            var input = AddInput(name);
            input.WithListBrowser(_database.GetViewAndTableNames());
            input.WithRedesign();
        }

        /// <summary>
        /// Joins rows from another table (based on the foreign keys in the current table).
        /// </summary>
        public DesignContext Join(string name)
        {
            // A null or empty name adds no join, so an unset join input is harmless.
            if (!string.IsNullOrEmpty(name))
            {
                _joins.Add(GetSchemaTable(name));
            }

            return this;
        }

        /// <summary>
        /// Adds a procedure input for the Call Procedure activity.
        /// </summary>
        public void AddProcedureBrowser()
        {
            var input = AddInput("Procedure Name");
            // The names are sorted so the dropdown is in alphabetical order.
            input.WithListBrowser(_database.GetProcedureAndFunctionNames().OrderBy(x => x));
            input.WithRedesign();
        }

        /// <summary>
        /// Adds an input that is a dropdown list of all fields. Requires that fields be added with the WithTable method.
        /// </summary>
        public IActivityInput AddFieldBrowser(string inputName)
        {
            // The names use GetDisplayName, so they match the names that AddFilter and AddOutput
            // give.
            var fields = _table.SearchableColumns.Concat(_joins.SelectMany(x => x.SearchableColumns)).Select(GetDisplayName).OrderBy(x => x);

            return AddInput(inputName).WithListBrowser(fields);
        }

        /// <summary>
        /// Sets the current table.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public DesignContext WithTable(string name)
        {
            // A null or empty name resets to SchemaTable.Empty instead of querying the database.
            _table = string.IsNullOrEmpty(name) ? SchemaTable.Empty : _database.GetSchemaTable(name);
            return this;
        }

        public SchemaTable GetSchemaTable(string name)
        {
            return _database.GetSchemaTable(name);
        }

        /// <summary>
        /// Creates an input for each parameter in the given stored procedure.
        /// </summary>
        public void AddParameters(string procedureName)
        {
            if (string.IsNullOrEmpty(procedureName))
            {
                return;
            }

            var procedure = _database.GetProcedure(procedureName);

            // The check runs before any parameter is added, so an unsupported procedure adds no
            // inputs or outputs.
            if (!procedure.IsSupported())
            {
                throw ExceptionFactory.ProcedureNotSupportedException(procedureName);
            }

            foreach (var parameter in procedure.Parameters)
            {
                AddParameter(parameter);
            }
        }

        /// <summary>
        /// Creates an input and/or output for the given parameter.
        /// </summary>
        /// <param name="parameter"></param>
        private void AddParameter(ParameterInfo parameter)
        {
            // Directions not listed here, such as ReturnValue, add neither an input nor an output.
            switch (parameter.Direction)
            {
                case ParameterDirection.Input:
                    AddInput(parameter);
                    break;
                case ParameterDirection.Output:
                    AddOutput(parameter);
                    break;
                case ParameterDirection.InputOutput:
                    AddInput(parameter);
                    AddOutput(parameter);
                    break;
            }
        }

        /// <summary>
        /// Adds a generic input.
        /// </summary>
        public IActivityInput AddInput(string name)
        {
            var input = _designer.AddInput(name);
            // Carries the value from the earlier screen into the new input. The default is null
            // when there is none.
            input.WithDefaultValue(GetValue(name));
            return input;
        }

        /// <summary>
        /// Adds the specified columns as inputs, but with NotRequired().
        /// </summary>
        public void AddOptionalInputs(IEnumerable<ColumnInfo> columns)
        {
            foreach (var column in columns)
            {
                AddInput(column).NotRequired();
            }
        }

        /// <summary>
        /// Adds an input for each item in the collection.
        /// </summary>
        public void AddInputs(IEnumerable<ParameterInfo> parameters)
        {
            foreach (var parameter in parameters)
            {
                AddInput(parameter);
            }
        }

        /// <summary>
        /// Does the designer have this input?
        /// </summary>
        public bool HasInputValue(string name)
        {
            // False both when the key is absent and when its value is null or empty.
            return _inputs.ContainsKey(name) && !_inputs[name].IsNullOrEmpty();
        }

        /// <summary>
        /// Gets the value of the specified input.
        /// </summary>
        /// <returns></returns>
        public IRuntimeValue GetInputValue(string name)
        {
            return _inputs.ContainsKey(name) ? _inputs[name] : NullRuntimeValue.Instance;
        }

        /// <summary>
        /// Gets the value of the specified input field on the designer.
        /// </summary>
        private string GetValue(string name)
        {
            // Returns null, not an empty string, when the input is absent, so the ?? fallback in
            // AddInput(ParameterInfo) can apply.
            return _inputs != null && _inputs.ContainsKey(name) ? _inputs[name].AsString() : null;
        }

        public void AddRequiredInputs(IEnumerable<ColumnInfo> columns)
        {
            foreach (var column in columns)
            {
                AddInput(column);
            }
        }

        /// <summary>
        /// Adds an input for the given column.
        /// </summary>
        public IActivityInput AddInput(ColumnInfo column)
        {
            var input = _designer.AddInput(column.ColumnName);
            input.WithDefaultValue(GetValue(column.ColumnName));
            input.WithTypeBrowser(column.ProviderType);
            return input;
        }

        /// <summary>
        /// Adds an input for the given parameter.
        /// </summary>
        public IActivityInput AddInput(ParameterInfo parameter)
        {
            // The display name has the leading character removed by
            // Strings.RemoveLeadingAmpersand.
            var input = _designer.AddInput(Strings.RemoveLeadingAmpersand(parameter.Name));
            input.WithDefaultValue(GetValue(Strings.RemoveLeadingAmpersand(parameter.Name)) ?? parameter.DefaultValue);
            input.WithTypeBrowser(parameter.ProviderType);

            if (parameter.Direction == ParameterDirection.InputOutput)
            {
                // An InputOutput parameter is optional, because it also returns a value.
                input.NotRequired();
            }

            return input;
        }

        public IActivityFilter AddFilter(ColumnInfo column)
        {
            var displayName = GetDisplayName(column);
            var filter = AddFilter(displayName);

            // Deterministically encrypted columns offer only the Equal relation, since encrypted
            // values can be compared only for equality.
            if (column.EncryptionType == EncryptionType.Deterministic)
            {
                filter.WithRelations(Relation.Equal);
            }
            else
            {
                filter.WithTypeRelations(column.ProviderType);
            }

            filter.WithTypeBrowser(column.ProviderType);
            return filter;
        }

        public IActivityFilter AddFilter(string name)
        {
            return _designer.AddFilter(name);
        }

        public void AddOutputs(IEnumerable<ColumnInfo> columns)
        {
            foreach (var column in columns)
            {
                AddOutput(column);
            }
        }

        public void AddOutputs(IEnumerable<ParameterInfo> parameters)
        {
            foreach (var parameter in parameters)
            {
                AddOutput(parameter);
            }
        }

        /// <summary>
        /// Adds an output for the given column.
        /// </summary>
        public void AddOutput(ColumnInfo column)
        {
            var displayName = GetDisplayName(column);
            _designer.AddOutput(displayName).WithType(column.ProviderType);
        }

        /// <summary>
        /// Adds an output for the given parameter
        /// </summary>
        public void AddOutput(ParameterInfo parameter)
        {
            _designer.AddOutput(Strings.RemoveLeadingAmpersand(parameter.Name)).WithType(parameter.ProviderType);
        }

        /// <summary>
        /// Adds an output with the specified name.
        /// </summary>
        public IActivityOutput AddOutput(string name)
        {
            return _designer.AddOutput(name);
        }

        private string GetDisplayName(ColumnInfo columnInfo)
        {
            // A name that appears once across the table and its joins is used as it is. If "Id" is
            // in both the table and a join, the count is 2 and JoinName is used instead.
            return _table.Columns.Concat(_joins.SelectMany(x => x.Columns)).Count(x => x.ColumnName == columnInfo.ColumnName) == 1
                ? columnInfo.ColumnName
                : columnInfo.JoinName;
        }
    }
}
