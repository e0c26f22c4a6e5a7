/*
 * Adds a time window on one field to the ordinary alarm query: lastUpdatedAt when updates are
 * monitored, otherwise alarmFoundAt. The start bound is inclusive (ge) and the end exclusive (lt).
 */
using System.Globalization;

using Evmeto.IntegrationPack.Cisco.Pi.Service;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain.Command
{
    public class MonitorAlarmsQueryBuilder
    {
        /// <summary>
        /// The Z is literal text and no conversion is made, so callers must pass UTC times.
        /// </summary>
        private const string DateTimeFormatApiUtc = "yyyy-MM-ddTHH:mm:ss.fffZ";

        public static Query Build(System.DateTime starTime, System.DateTime endTime, bool monitorNew, bool monitorUpdated, IExecuteContext ctx)
        {
            Query query = AlarmQueryBuilder.Build(ctx);

            var start = new QueryParamFilterExpression(starTime.ToString(DateTimeFormatApiUtc, CultureInfo.InvariantCulture), "ge");
            var end = new QueryParamFilterExpression(endTime.ToString(DateTimeFormatApiUtc, CultureInfo.InvariantCulture), "lt");

            // Updated wins: with both flags set only lastUpdatedAt is filtered, matching the
            // processor's RecordTime choice.
            if (monitorUpdated)
            {
                query.AddQueryParamValue("lastUpdatedAt", start);
                query.AddQueryParamValue("lastUpdatedAt", end);
            }
            else if (monitorNew)
            {
                query.AddQueryParamValue("alarmFoundAt", start);
                query.AddQueryParamValue("alarmFoundAt", end);
            }
            else
            {
                throw ExceptionFactory.MonitorNewOrUpdatedNotSpecified();
            }

            return query;
        }
    }
}
