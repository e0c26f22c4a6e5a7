/*
 * Builds a SELECT COUNT statement for one table from the builder's settings: the counted
 * expression, an optional DISTINCT and alias, the filters collected through ConfigureFilters, and
 * an optional GROUP BY column.
 */
namespace Evmeto.SqlServer.Domain;

using System;
using System.Linq;
using System.Text;
using Evmeto.IntegrationModule.Common.Extensions;


internal class GetRowCountCommandBuilder : CommandBuilderBase, IGetRowCountCommandBuilder
{
    public GetRowCountCommandBuilder(SchemaTable table)
        : base(table)
    {
    }

    public string Expression { get; set; } = "*";

    /// <summary>
    /// The collection writes straight into this builder's Filters, so filters added by the delegate
    /// end up in the WHERE clause.
    /// </summary>
    public void ConfigureFilters(Action<IFilterCollection> configureDelegate)
    {
        var collection = new FilterCollection(this);
        configureDelegate(collection);
    }

    public bool? Distinct { get; set; }

    public string As { get; set; }

    public string GroupBy { get; set; }

    protected override string BuildCommandText()
    {
        var commandText = new StringBuilder();
        BuildCommandText(commandText);
        commandText.Append(";");
        return commandText.ToString();
    }

    private void BuildCommandText(StringBuilder commandText)
    {
        commandText.Append("SELECT COUNT (");

        // A null or empty expression, or "*" with spaces around it, gives COUNT (*), and Distinct
        // is ignored in that case.
        if (StringEx.IsNullOrEmpty(Expression) || Expression.Trim().Equals("*", StringComparison.InvariantCulture))
        {
            commandText.Append("*)");
        }
        else
        {
            if (Distinct.GetValueOrDefault())
            {
                commandText.Append("DISTINCT ");
            }

            // Otherwise the expression is wrapped by Strings.EncloseInBrackets, as are As and
            // GroupBy below. For Expression "Name" with Distinct true, the text so far reads
            // "SELECT COUNT (DISTINCT " followed by the wrapped name and ")"; a null Distinct
            // counts as false.
            commandText.Append("")
                .Append(Strings.EncloseInBrackets(Expression))
                .Append(")");
        }

        if (As.IsNotNullOrEmpty())
        {
            commandText.Append(" AS ").Append(Strings.EncloseInBrackets(As));
        }

        commandText.Append(" FROM ").Append(TableName);

        // With no filters no WHERE text is added; the caller adds the semicolon.
        if (Filters.Any())
        {
            var selectExpression = GenerateWhereExpression();

            commandText.Append(" WHERE ");
            commandText.Append(selectExpression);
        }

        // Group By is appended after the WHERE text.
        if (GroupBy.IsNotNullOrEmpty())
        {
            commandText.Append(" GROUP BY ").Append(Strings.EncloseInBrackets(GroupBy));
        }
    }
}
