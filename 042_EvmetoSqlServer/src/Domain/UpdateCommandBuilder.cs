namespace Evmeto.SqlServer.Domain
{
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Builds the UPDATE behind Update-SqlRow: the values set (at least one) and the filters, with
    /// an optional Top (Percent).
    /// </summary>
    internal sealed class UpdateCommandBuilder : CommandBuilderBase, IUpdateCommandBuilder
    {
        public UpdateCommandBuilder(SchemaTable table)
            : base(table)
        {
        }

        public int? Top { get; set; }

        public bool? Percent { get; set; }

        public void ConfigureValues(Action<IValueCollection> configureDelegate)
        {
            configureDelegate(new ValueCollection(this));
        }

        public void ConfigureFilters(Action<IFilterCollection> configureDelegate)
        {
            configureDelegate(new FilterCollection(this));
        }

        protected override string BuildCommandText()
        {
            // Checked before any text is built, so an UPDATE without SET is never produced.
            if (ParameterValues.Count == 0)
            {
                throw ExceptionFactory.EmptyValuesException();
            }

            var commandText = new StringBuilder("UPDATE");
            // Top 10 with Percent gives "UPDATE TOP (10) PERCENT ...". Percent without Top is
            // ignored.
            if (Top != null)
            {
                commandText.Append(" TOP (").Append(Top).Append(")");
                if (Percent == true)
                {
                    commandText.Append(" PERCENT");
                }
            }

            // The SET parameters are numbered before the filters' ones.
            var assignments = ParameterValues.Select(x => x.Key.ToQualifiedName() + " = " + AddInputParameter(GetColumn(x.Key), x.Value)).ToList();
            commandText.Append(" ").Append(TableName).Append(" SET ").Append(string.Join(", ", assignments));

            // With no filters, the statement changes every row, or only the Top rows.
            if (Filters.Any())
            {
                commandText.Append(" WHERE ").Append(GenerateWhereExpression());
            }

            return commandText.Append(";").ToString();
        }
    }
}
