/*
 * Filters custom-field records after retrieval and publishes each survivor as its own dictionary,
 * then publishes the survivor count as "Count". DoPostFiltering compares each record against every
 * criterion through GetValue. Null property values take a special path for equality-style
 * relations. The dictionary keys used for output match the property names accepted in filters, so
 * a filter name is also an output field name.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.Common.Integration.Exception;
using System;
using System.Collections;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Linq;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    public class CustomAttributePublisher : IPublisher
    {
        private readonly IFilterCollection _filters;
        private readonly IList<IVsphereCustomField> _data;

        public CustomAttributePublisher(IFilterCollection filters, IList<IVsphereCustomField> data)
        {
            _filters = filters;
            _data = data;
        }

        public void Publish(IActivityResponse response)
        {
            // Publish runs filtering on every call, so Count always equals the number of
            // dictionaries just published.
            var published = DoPostFiltering(_data, _filters);

            // ToDictionary builds a Dictionary<string, object>, which implements the non-generic
            // IDictionary, so this cast succeeds.
            foreach (var record in published)
                response.Publish((IDictionary)record);

            response.Publish("Count", published.Count);
        }

        /// <summary>
        /// Returns a new list and leaves the input list unchanged. A record is kept only if every
        /// criterion matches.
        /// </summary>
        public static IList<IDictionary<string, object>> DoPostFiltering(IList<IVsphereCustomField> data, IFilterCollection filters)
        {
            var published = new List<IDictionary<string, object>>();

            // Null or empty data yields an empty list, so Publish emits only a Count of 0.
            if (data == null || data.Count == 0) return published;

            foreach (var record in data)
            {
                bool include = true;
                // With no filter collection, every record is kept.
                if (filters != null)
                {
                    foreach (var filter in filters)
                    {
                        // An unknown criterion name throws RunbookException and aborts the whole
                        // pass, but only once a record reaches that criterion.
                        var value = GetValue(record, filter.Name);
                        if (!FilterMatches(filter, value))
                        {
                            include = false;
                            // Stopping at the first mismatch means later criteria, including ones
                            // with unknown names, are never evaluated for this record.
                            break;
                        }
                    }
                }

                if(include) published.Add(ToDictionary(record));
            }

            return published;
        }

        private static bool FilterMatches(IFilterCriteria filter, object value)
        {
            // For equality and exclude relations a null property doesn't go to Matches; an equality
            // filter keeps the record only when the filter has no value, and an exclude filter keeps
            // it whenever the filter has a value.
            if (value == null && 
                (filter.Relation == Relation.EqualTo
                || filter.Relation == Relation.Exclude
                || filter.Relation == Relation.StringEquals
                )
                )
                return filter.Relation == Relation.Exclude ? (filter.Value != null) : (filter.Value == null);

            // Non-null values, and null values under any other relation, are judged by the
            // criterion itself.
            return filter.Matches(value);
        }  
        /// <summary>
        /// Keys must stay identical to the cases in GetValue, or filters would name fields that the
        /// output never carries.
        /// </summary>
        private static IDictionary<string, object> ToDictionary(IVsphereCustomField record)
        {
            return new Dictionary<string, object>
            {
                { "Attribute Name", record.Name },
                { "Attribute Key", record.Key },
                { "Attribute Value", record.Value },
                { "Object Type", record.ManagedObjectType },
            };
        }       

        private static object GetValue(IVsphereCustomField record, string propertyName)
        {
            switch (propertyName)
            {
                case "Attribute Name":
                    return record.Name;
                case "Attribute Key":
                    return record.Key;
                case "Attribute Value":
                    return record.Value;
                case "Object Type":
                    return record.ManagedObjectType;
                default:
                    // Reports the offending name so the runbook shows which filter property was
                    // misspelled.
                    throw new RunbookException("No custom field property matching '" + propertyName + "'");
            }
        }
    }
}
