/*
 * Adds an inclusive time window on the monitored record timestamp to a caller's QueryBuilder and
 * returns the built query text. The QueryBuilder passed in keeps the two new filters, along with
 * any added to it earlier.
 */
namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command
{
    using System;

    using Evmeto.IntegrationLibrary.Salesforce.Service;
    using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

    public class MonitorRecordQueryBuilder
    {
        public static string Build(
            QueryBuilder queryBuilder,
            ObjectInfo obj,
            DateTime startTime,
            DateTime endTime,
            bool monitorNew,
            bool monitorUpdated)
        {
            var monitorField = GetTimestampFilterField(obj, monitorNew, monitorUpdated);
            // Both ends are inclusive. For example, a window from 10:00 to 10:05 takes a record
            // stamped exactly 10:05.
            var beginTimeFilter = new Filter(monitorField, Filter.Operator.GreaterThanOrEquals, startTime);
            var endTimeFilter = new Filter(monitorField, Filter.Operator.LessThanOrEquals, endTime);
            queryBuilder.AddFilter(beginTimeFilter);
            queryBuilder.AddFilter(endTimeFilter);
            return queryBuilder.Build();
        }

        private static FieldInfo GetTimestampFilterField(ObjectInfo obj, bool monitorNew, bool monitorUpdated)
        {
            FieldInfo monitorField = null;
            // LastModifiedDate is used whenever monitorUpdated is set, even when monitorNew is
            // also set. If neither flag is set, this throws.
            if (monitorUpdated)
            {
                monitorField = obj.GetFieldByName("LastModifiedDate");
            }
            else if (monitorNew)
            {
                monitorField = obj.GetFieldByName("CreatedDate");
            }
            else
            {
                throw ExceptionFactory.MonitorNewOrUpdatedNotSpecified();
            }

            // This throws when the object's schema has no field with the chosen name.
            if (monitorField == null)
            {
                throw ExceptionFactory.NoTimeFieldForRecord();
            }

            return monitorField;
        }
    }
}
