/*
 * Maps a select design onto the Default parameter set. The table name is fixed as a constant, each
 * ordering and paging option is taken from its designed parameter, and the designed filters become
 * a Filters expression.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Oracle.Domain;

namespace Evmeto.Oracle.Discovery
{
    public class SelectActivityFinalizer : OracleActivityFinalizer
    {
        public SelectActivityFinalizer(
            IDatabaseGateway database)
            : base(database)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            context.Properties.TryGetValue(Names.TableName, out var tableName);

            // A missing or empty table name throws before anything is mapped.
            if(tableName.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingRequiredParameterException(
                    Names.TableName);
            }

            var formatter = new PowerShellFormatProvider();

            // Target names are written as literals while sources use Names constants, whose text
            // can differ. For example, target "Percent" reads from the designed "Percentage", and
            // "OrderBy" reads from "Order By".
            context
                .UseParameterSet("Default")
                .SetParameter("Connection")
                    .ToParameter(Names.Connection)
                .SetParameter("TableName")
                    .ToConstantValue(tableName)
                .SetParameter("CommandTimeout")
                    .ToParameter(Names.CommandTimeout)
                .SetParameter("Descending")
                    .ToParameter(Names.Descending)
                .SetParameter("OrderBy")
                    .ToParameter(Names.OrderBy)
                .SetParameter("Descending")
                    .ToParameter(Names.Descending)
                .SetParameter("Top")
                    .ToParameter(Names.Top)
                .SetParameter("Offset")
                    .ToParameter(Names.Offset)
                .SetParameter("Percent")
                    .ToParameter(Names.Percent)
                .SetParameter("WithTies")
                    .ToParameter(Names.WithTies)
                .SetParameter("Filters")
                    .ToFilterExpression(formatter);
        }
    }
}
