namespace Evmeto.SqlServer.Domain
{
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Builds the SELECT behind Select-SqlRow: every column, the filters, Top (with Percent and
    /// With Ties), Order By and Offset/Fetch Next. Options left null are left out.
    /// </summary>
    internal sealed class SelectCommandBuilder : CommandBuilderBase, ISelectCommandBuilder
    {
        public SelectCommandBuilder(SchemaTable table)
            : base(table)
        {
        }

        public bool? Descending { get; set; }

        public int? FetchNext { get; set; }

        public int? Offset { get; set; }

        public string OrderBy { get; set; }

        public bool? Percent { get; set; }

        public int? Top { get; set; }

        public bool? WithTies { get; set; }

        public void ConfigureFilters(Action<IFilterCollection> filters)
        {
            filters(new FilterCollection(this));
        }

        protected override string BuildCommandText()
        {
            var commandText = new StringBuilder("SELECT");
            // Percent and WithTies apply only with Top and are ignored without it. WITH TIES also
            // needs OrderBy, or SQL Server rejects the statement. Top 5 with Percent gives "SELECT
            // TOP (5) PERCENT ...".
            if (Top != null)
            {
                commandText.Append(" TOP (").Append(Top).Append(")");
                if (Percent == true)
                {
                    commandText.Append(" PERCENT");
                }

                if (WithTies == true)
                {
                    commandText.Append(" WITH TIES");
                }
            }

            commandText.Append(" ").Append(string.Join(", ", ListColumnNames())).Append(" FROM ").Append(TableName);

            if (Filters.Any())
            {
                commandText.Append(" WHERE ").Append(GenerateWhereExpression());
            }

            // A single column looked up by name and bracketed; with no Descending, no direction is
            // written and the server sorts ascending.
            if (!string.IsNullOrEmpty(OrderBy))
            {
                commandText.Append(" ORDER BY ").Append(GetColumn(OrderBy).ColumnName.EncloseInBrackets());
                if (Descending != null)
                {
                    commandText.Append(Descending.Value ? " DESC" : " ASC");
                }

                // OFFSET needs ORDER BY and excludes TOP; FETCH NEXT needs OFFSET.
                if (Top == null && Offset != null)
                {
                    // Offset 20 with FetchNext 10 gives "OFFSET 20 ROWS FETCH NEXT 10 ROWS ONLY".
                    // Without OrderBy, Offset and FetchNext are dropped.
                    commandText.Append(" OFFSET ").Append(Offset).Append(" ROWS");
                    if (FetchNext != null)
                    {
                        commandText.Append(" FETCH NEXT ").Append(FetchNext).Append(" ROWS ONLY");
                    }
                }
            }

            return commandText.Append(";").ToString();
        }
    }
}
