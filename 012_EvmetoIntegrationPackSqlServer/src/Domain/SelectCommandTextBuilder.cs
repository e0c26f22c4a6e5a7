using System.Linq;
using System.Text;
using Evmeto.SqlServer.Domain;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    using Data;

    /// <summary>
    /// Builds the SELECT of one table or view: every column, the filters, Top (with Percent and
    /// With Ties), Order By and Offset/Fetch Next. Options left null are left out.
    /// </summary>
    internal class SelectCommandTextBuilder : CommandTextBuilderBase, ISelectCommandBuilder
    {
        public SelectCommandTextBuilder(SchemaTable table)
            : base(table)
        {
        }

        public int? Top { get; set; }

        public string OrderBy { get; set; }

        public bool? Ascending { get; set; }

        public bool? WithTies { get; set; }

        public bool? Percent { get; set; }

        public int? Offset { get; set; }

        public int? FetchNext { get; set; }

        public override string Build()
        {
            var query = new StringBuilder("SELECT");
            if (Top != null)
            {
                query.Append(" TOP ").Append(Top.Value);
                if (Percent.GetValueOrDefault())
                    query.Append(" PERCENT");
                if (WithTies.GetValueOrDefault())
                    query.Append(" WITH TIES");
            }

            query.Append(" ").Append(string.Join(", ", Table.Columns.Select(column => Strings.EncloseInBrackets(column.ColumnName))));
            query.Append(" FROM ").Append(TableName);

            if (Filters.Count != 0)
                query.Append(" ").Append(GenerateWhereClause());

            if (!string.IsNullOrEmpty(OrderBy))
            {
                query.Append(" ORDER BY ").Append(Strings.EncloseInBrackets(FindColumn(OrderBy).ColumnName));
                if (Ascending != null)
                    query.Append(Ascending.Value ? " ASC" : " DESC");

                // OFFSET needs ORDER BY and excludes TOP; FETCH NEXT needs OFFSET.
                if (Top == null && Offset != null)
                {
                    query.Append(" OFFSET ").Append(Offset).Append(" ROWS");
                    if (FetchNext != null)
                        query.Append(" FETCH NEXT ").Append(FetchNext).Append(" ROWS ONLY");
                }
            }

            return query.Append(";").ToString();
        }
    }
}
