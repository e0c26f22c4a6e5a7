/*
 * Turns the runbook's filter criteria into service-level Filter objects for one object type. Each
 * criterion names a field by its display label, which is resolved on the ObjectInfo. Its Relation
 * maps to a Filter.Operator, and its runtime value is converted according to the field's type.
 * Reference values go through InputDataBuilder.GetRefValue with the data provider, so filters and
 * create or update input resolve references the same way. An unsupported relation or field type
 * throws RunbookException, and Build then returns no list at all.
 */
using System;
using System.Collections.Generic;
using Evmeto.Common.Integration.Exception;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationLibrary.Salesforce.Storage;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command
{
    public class FilterBuilder
    {
        /// <summary>
        /// The filters come from the activity's configured criteria, and the data provider is used
        /// only to resolve reference values.
        /// </summary>
        private readonly IFilterCollection _filters;
        private readonly ObjectInfo _obj;
        private readonly IDataProvider _dataProvider;

        public FilterBuilder(
            IFilterCollection filters, 
            ObjectInfo obj,
            IDataProvider dataProvider)
        {
            _filters = filters;
            _obj = obj;
            _dataProvider = dataProvider;
        }

        /// <summary>
        /// Produces one Filter per criterion in collection order, and an empty list when there are
        /// no criteria. The criterion's Name is matched as a field label, not as an API name.
        /// </summary>
        public IList<Filter> Build()
        {
            var list = new List<Filter>();
            foreach (var filter in _filters)
            {
                var field = _obj.GetFieldByLabel(filter.Name);
                var salesforceFilter = new Filter(field, Operator(filter.Relation), FilterValue(filter, field, _obj));
                list.Add(salesforceFilter);
            }
            return list;
        }

        /// <summary>
        /// Only these ten relations are mapped. Any other Relation value falls through to the
        /// exception.
        /// </summary>
        private static Filter.Operator Operator(Relation relation)
        {
            switch (relation)
            {
                case Relation.EqualTo:
                    return Filter.Operator.Equals;
                case Relation.NotEqualTo:
                    return Filter.Operator.NotEquals;
                case Relation.GreaterThanOrEqualTo:
                    return Filter.Operator.GreaterThanOrEquals;
                case Relation.LessThan:
                    return Filter.Operator.LessThan;
                case Relation.LessThanOrEqualTo:
                    return Filter.Operator.LessThanOrEquals;
                case Relation.GreaterThan:
                    return Filter.Operator.GreaterThan;
                case Relation.Contains:
                    return Filter.Operator.Contains;
                case Relation.DoesNotContain:
                    return Filter.Operator.NotContains;
                case Relation.StartsWith:
                    return Filter.Operator.StartsWith;
                case Relation.DoesNotStartWith:
                    return Filter.Operator.NotStartWith;
                default:
                    throw new RunbookException($"Filter relation '{relation}' not supported.");
            }
        }

        /// <summary>
        /// The string-type check runs before the switch, so every type FieldType.IsStringType
        /// accepts is passed as a plain string. Dates and times stay DateTime objects here, while
        /// InputDataBuilder turns them into formatted strings.
        /// </summary>
        private object FilterValue(IFilterCriteria filter, FieldInfo field, ObjectInfo obj)
        {
            if (FieldType.IsStringType(field.Type))
            {
                return filter.Value.AsString();
            }
            switch (field.Type)
            {
                case "id":
                    return filter.Value.AsString();
                case "reference":
                    return GetRefValue(field, obj, filter.Value);
                case "picklist":
                case "combobox":
                    // The input is treated as a picklist label and translated by the field into
                    // the value that is sent.
                    return field.GetPicklistValue(filter.Value.AsString());
                case "datetime":
                case "date":
                case "time":
                    return filter.Value.AsDateTime();
                case "boolean":
                    return filter.Value.AsBoolean();
                case "byte":
                    return filter.Value.AsByte();
                case "int":
                    return filter.Value.AsInt32();
                case "currency":
                case "percent":
                case "double":
                    return filter.Value.AsDouble();
                // Any type without a case above throws, which aborts the whole Build.
                default:
                    throw new RunbookException("Field type '" + field.Type + "' not supported");
            }
        }

        private string GetRefValue(FieldInfo field, ObjectInfo obj, IRuntimeValue value)
        {
            return InputDataBuilder.GetRefValue(field, obj, value.AsString(), _dataProvider);
        }
    }
}
