/*
 * Publishes records to an Orchestrator activity response. Each record becomes a dictionary with
 * one entry per output binding, keyed by the binding's display name, and its value is serialized
 * as the binding asks. Records are either dictionary rows from an `AdResponse` or plain objects
 * read by reflection. Filters run client-side only for bindings that ask for it. Only records that
 * pass are published, and their count is published afterwards when `ItemCountPublishName` is set.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using EnsureThat;
using System.Collections.Generic;
using System.Linq;
using System;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Exception;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher
{
    public class Publisher : PublisherBase
    {
        private readonly IEnumerable<object> _records;
        private readonly IEnumerable<OutputBinding> _bindings;

        public Publisher(AdResponse adResponse, IEnumerable<OutputBinding> bindings)
            : base(adResponse)
        {
            // The records are the response's rows, each a dictionary keyed by field name.
            _records = adResponse.AdObjects;
            _bindings = bindings;
        }

        public Publisher(IEnumerable<object> records, IEnumerable<OutputBinding> bindings)
            : base(null)
        {
            _records = records;
            _bindings = bindings;
        }

        /// <summary>
        /// A single record is wrapped in a one-item list. A null record publishes every binding as
        /// null.
        /// </summary>
        public Publisher(object record, IEnumerable<OutputBinding> bindings)
            : this(new List<object> { record }, bindings)
        { }

        /// <summary>
        /// When this is null or empty, no item count is published.
        /// </summary>
        public string ItemCountPublishName { get; set; }

        public override void Publish(IActivityResponse response, IFilterCollection filters)
        {
            PublishObjects(response, filters);
        }

        private void PublishObjects(IActivityResponse response, IFilterCollection filters = null)
        {
            // Counts only the records that pass the filters.
            var itemCount = 0;
            foreach (var record in _records)
            {
                var publishRecord = BuildPublishRecord(record);

                if (ApplyFilter(publishRecord, filters))
                {
                    response.Publish((System.Collections.IDictionary)publishRecord);
                    itemCount++;
                }
            }

            PublishItemCount(response, itemCount);
        }

        /// <summary>
        /// A null filter collection accepts every record. Otherwise the record must match every
        /// filter whose binding is marked for client-side filtering.
        /// </summary>
        private bool ApplyFilter(IDictionary<string, object> rec, IFilterCollection filters)
        {
            if (filters == null)
            {
                return true;
            }

            foreach (IFilterCriteria filter in filters)
            {
                // only apply the filter client-side if the service hasn't performed the filtering server-side
                if (GetBinding(filter.Name).IsClientFilter(filter.Relation))
                {
                    var fieldValue = GetFieldValue(rec, filter);
                    if (!filter.Matches(fieldValue))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private void PublishItemCount(IActivityResponse response, int itemCount)
        {
            if (!string.IsNullOrEmpty(ItemCountPublishName))
            {
                response.Publish(ItemCountPublishName, itemCount);
            }
        }

        private IDictionary<string, object> BuildPublishRecord(object record)
        {
            // `ToDictionary` throws `ArgumentException` if two bindings share a display name.
            var publishRecord = _bindings.ToDictionary(x => x.DisplayName,
                                                              x => GetPublishValue(record, x));
            return publishRecord;
        }

        /// <summary>
        /// Virtual, so subclasses can change how a field's value is produced. The serialize type
        /// decides whether the raw value, JSON text or comma-joined text is published.
        /// </summary>
        protected virtual object GetPublishValue(object record, OutputBinding binding)
        {
            if (record == null)
            {
                return null;
            }

            if (binding == null)
            {
                return null;
            }

            var value = GetPropertyValue(record, binding);

            switch (binding.SerializeType)
            {
                case OutputSerializeType.Json:
                    return JsonSerialize(value);
                case OutputSerializeType.Csv:
                    return CsvSerialize(value);
                default:
                    return value;
            }
        }

        protected static object GetPropertyValue(object record, OutputBinding binding)
        {
            // A row of an AdResponse holds the property under its name as a key.
            var row = record as IDictionary<string, object>;
            if (row != null)
            {
                object field;
                return row.TryGetValue(binding.PropertyName, out field) ? field : null;
            }

            // Records that are not dictionaries are read by reflection; a property that does not
            // exist gives null.
            var prop = record.GetType().GetProperty(binding.PropertyName);
            if (prop == null)
            {
                return null;
            }

            var value = prop.GetValue(record);
            if (value == null)
            {
                return null;
            }

            // Each explicit cast throws `InvalidCastException` when the property holds a type
            // other than the binding's `PropertyType`.
            if (binding.PropertyType == typeof(string))
            {
                return (string)value;
            }
            if (binding.PropertyType == typeof(Guid))
            {
                return (Guid)value;
            }
            if (binding.PropertyType == typeof(IEnumerable<string>))
            {
                return (IEnumerable<string>)value;
            }
            if (binding.PropertyType == typeof(bool))
            {
                return (bool)value;
            }
            if (binding.PropertyType == typeof(DateTime))
            {
                return (DateTime)value;
            }

            // Any binding type outside string, Guid, string sequence, bool and DateTime is
            // rejected.
            throw new InvalidActivityException("Property type " + binding.PropertyType.Name + " is not supported.");
        }

        private static object GetFieldValue(IDictionary<string, object> record, IFilterCriteria filter)
        {
            object fieldValue;

            if (!record.TryGetValue(filter.Name, out fieldValue))
            {
                // A filter on a field missing from the built record is an error rather than a
                // non-match.
                throw new InvalidActivityException("Record does not contain field with name '" + filter.Name + "'");
            }

            if (fieldValue is DateTime)
            {
                var dt = (DateTime)fieldValue;
                if (filter.Relation == Relation.GreaterThan || filter.Relation == Relation.LessThan)
                {
                    // For greater-than and less-than, a DateTime is turned into year-month-day
                    // time text, which sorts in the same order as the times.
                    return dt.ToString("yyyy-MM-ddTHH:mm:ss");
                }
            }
            return fieldValue;
        }

        private OutputBinding GetBinding(string name)
        {
            return OutputBinding.GetBinding(name, _bindings);
        }

    }
}
