/*
 * Turns database rows into property sets published on an Orchestrator activity response. Each
 * public Publish overload walks a reader or a sequence of records, publishes every row through the
 * private Publish, and returns how many rows it published. Values are turned into strings first,
 * with date types formatted in invariant culture.
 */
using System.Data;
using System.Data.Common;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
	using Microsoft.SystemCenter.Orchestrator.Integration;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public class DataRecordPublisher
    {
        private readonly IActivityResponse _response;

        public DataRecordPublisher(IActivityResponse response)
        {
            _response = response;
        }

        public int Publish(DbDataReader dataReader)
        {
            var count = 0;
            foreach (DbDataRecord record in dataReader)
            {
                count++;
                Publish(record);
            }

            return count;
        }

        public int Publish(IEnumerable<IDataRecord> records)
        {
            var count = 0;
            foreach (var record in records)
            {
                Publish(record);
                count ++;
            }

            return count;
        }

        private void Publish(IDataRecord record)
        {
            // If two columns share a name, the later column's value replaces the earlier one in
            // the dictionary.
            var props = new Dictionary<string, object>();
            for (var i = 0; i < record.FieldCount; i++)
                props[record.GetName(i)] = GetValueForPublishing(record.GetValue(i));

            _response.Publish(props);
        }

        private static string GetValueForPublishing(object value)
        {
            switch (value)
            {
                case DateTime dateTime:
                    // Fractional seconds and any time zone kind are dropped; only whole seconds
                    // survive.
                    return dateTime.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

                case DateTimeOffset dateTimeOffset:
                    return dateTimeOffset.ToString("O", CultureInfo.InvariantCulture);

                default:
                    // A null reference stays null, and DBNull.Value becomes an empty string.
                    return value?.ToString();
            }
        }
	}
}
