/*
 * Adapts an IActivityResponse to IActivityPublisher by forwarding each publish call to the
 * matching Publish, PublishRange, PublishTable, PublishRows or PublishRow call on the response.
 * The counts returned are whatever those response calls return. WithFiltering wraps this publisher
 * in a FilteredPublisher, which checks each item against a filter collection and then publishes
 * the items that pass back through this object.
 */
using Evmeto.Common.Integration.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Evmeto.Common.Integration.Activity.Publish
{
    public class ActivityPublisher : IActivityPublisher
    {
        /// <summary>
        /// The response that receives every published item. It is not checked for null, so every
        /// method needs it to be set.
        /// </summary>
        private readonly IActivityResponse _activityResponse;

        public ActivityPublisher(IActivityResponse activityResponse)
        {
            _activityResponse = activityResponse;
        }

        public void PublishValue<T>(string name, T value) where T : struct
        {
            _activityResponse.Publish(name, value);
        }

        /// <summary>
        /// Returns the count given by the response's PublishTable, without counting anything here.
        /// </summary>
        public int PublishTable(DataTable dataTable)
        {
            return _activityResponse.PublishTable(dataTable);
        }

        public int PublishRows(DataRowCollection rows)
        {
            return _activityResponse.PublishRows(rows);
        }

        public void PublishRow(DataRow dataRow)
        {
            _activityResponse.PublishRow(dataRow);
        }

        public void PublishObject<T>(T activityData) where T : class
        {
            _activityResponse.Publish(activityData);
        }

        /// <summary>
        /// The cast makes the call use the non-generic IDictionary form. The argument must also
        /// implement non-generic IDictionary, as Dictionary&lt;string, object&gt; does, or the cast
        /// throws InvalidCastException.
        /// </summary>
        public void PublishDictionary(IDictionary<string, object> values)
        {
            _activityResponse.Publish((IDictionary)values);
        }

        public int PublishValues<T>(string name, IEnumerable<T> values) where T : struct
        {
            return _activityResponse.PublishRange(name, values);
        }

        public int PublishObjects<T>(IEnumerable<T> values) where T : class
        {
            return _activityResponse.PublishRange(values);
        }

        /// <summary>
        /// Each call makes a new FilteredPublisher with this publisher as its parent, so items that
        /// pass the filters come back through the methods above.
        /// </summary>
        public IFilteredActivityPublisher WithFiltering(IFilterCollection filters)
        {
            return new FilteredPublisher(filters, this);
        }
    }
}
