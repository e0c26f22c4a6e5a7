/*
 * Adds an eventFoundAt window to the ordinary event query, inclusive at the start (ge) and
 * exclusive at the end (lt). Times get a literal Z without conversion, so they must already be
 * UTC.
 */
using System.Globalization;

using Evmeto.IntegrationPack.Cisco.Pi.Service;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain.Command
{
    public class MonitorEventsQueryBuilder
    {
        private const string DateTimeFormatApiUtc = "yyyy-MM-ddTHH:mm:ss.fffZ";

        public static Query Build(System.DateTime starTime, System.DateTime endTime, IExecuteContext ctx)
        {
            Query query = EventQueryBuilder.Build(ctx);

            var start = new QueryParamFilterExpression(starTime.ToString(DateTimeFormatApiUtc, CultureInfo.InvariantCulture), "ge");
            var end = new QueryParamFilterExpression(endTime.ToString(DateTimeFormatApiUtc, CultureInfo.InvariantCulture), "lt");

            query.AddQueryParamValue("eventFoundAt", start);
            query.AddQueryParamValue("eventFoundAt", end);

            return query;
        }
    }
}
