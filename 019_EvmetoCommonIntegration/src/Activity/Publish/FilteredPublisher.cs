/*
 * Checks each value, object, row or dictionary against a filter collection and forwards only the
 * matches to a parent publisher. The single-item methods return whether the item was published.
 * The row and table methods return how many rows passed. Tables are split into rows, and each row
 * becomes a dictionary checked with MatchesDictionary and published as a dictionary. Sequences are
 * filtered item by item before being handed to the parent's range methods.
 */
using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Evmeto.Common.Integration.Activity.Publish
{
    public class FilteredPublisher : IFilteredActivityPublisher
    {
        /// <summary>
        /// The publisher that receives the items that pass. ActivityPublisher.WithFiltering passes
        /// itself here.
        /// </summary>
        private readonly IActivityPublisher _parent;

        public FilteredPublisher(IFilterCollection filters, IActivityPublisher parent)
        {
            Filters = filters;

            _parent = parent;
        }

        /// <summary>
        /// The criteria each item is tested against. This is set only in the constructor.
        /// </summary>
        public IFilterCollection Filters { get; private set; }

        public bool PublishValue<T>(string name, T value) where T : struct
        {
            if (Filters.Matches(name, value))
            {
                _parent.PublishValue(name, value);
                return true;
            }

            return false;
        }

        public bool PublishObject<T>(T activityData) where T : class
        {
            if (Filters.Matches(activityData))
            {
                _parent.PublishObject(activityData);
                return true;
            }

            return false;
        }

        public int PublishTable(DataTable dataTable)
        {
            return PublishRows(dataTable.Rows);
        }

        public int PublishRows(DataRowCollection rows)
        {
            // Count calls PublishRow for each row and counts the true results, so every row is
            // published as it is counted. For example, with 5 rows of which 3 match, 3 rows are
            // published and 3 is returned.
            return rows.Cast<DataRow>().Count(PublishRow);
        }

        public bool PublishRow(DataRow dataRow)
        {
            // The row is converted to a dictionary, so the parent receives it through
            // PublishDictionary rather than PublishRow.
            return PublishDictionary(dataRow.ToDictionary());
        }

        public bool PublishDictionary(IDictionary<string, object> values)
        {
            if (Filters.MatchesDictionary(values))
            {
                _parent.PublishDictionary(values);
                return true;
            }

            return false;
        }

        public int PublishValues<T>(string name, IEnumerable<T> values) where T : struct
        {
            // Where is deferred, so the filter runs while the parent enumerates the sequence. The
            // returned count is whatever the parent reports.
            return _parent.PublishValues(name, values.Where(x => Filters.Matches(name, x)));
        }

        public int PublishObjects<T>(IEnumerable<T> values) where T : class
        {
            // ToList applies the filter once here, so the parent receives a finished list of
            // matching objects.
            return _parent.PublishObjects(values.Where(x => Filters.Matches(x)).ToList());
        }
    }
}
