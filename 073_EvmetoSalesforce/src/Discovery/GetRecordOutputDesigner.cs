/*
 * Decides for each field of an object whether it becomes an output, a filter, both or neither, and
 * which .NET type it gets. A caller makes one instance per design pass with two flags and calls
 * DesignOutputAndFilter once per field. The instance remembers the display labels already used, so
 * a later field with a clashing label is shown by its API name. An output needs a type in
 * OutputFieldTypes and, unless all fields are published, a summary trait. A filter needs Filters
 * mode, a type in FilterFieldTypes and the field's Filterable flag.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.Salesforce.Discovery
{
    public class GetRecordOutputDesigner
    {
        /// <summary>
        /// Compared with OutputFieldTypes, this list lacks address, anyType, complexvalue and
        /// multipicklist, so such fields can be published but never filtered.
        /// </summary>
        private static readonly IList<string> FilterFieldTypes = new List<string>
        {
            "boolean",
            "byte",
            "combobox",
            "currency",
            "date",
            "datetime",
            "double",
            "email",
            "encryptedstring",
            "id",
            "int",
            "percent",
            "phone",
            "picklist",
            "string",
            "textarea",
            "time",
            "url",
            "reference"
        };

        private static readonly IList<string> OutputFieldTypes = new List<string>
        {
            "address",
            "anyType",
            "boolean",
            "byte",
            "combobox",
            "complexvalue",
            "currency",
            "date",
            "datetime",
            "double",
            "email",
            "encryptedstring",
            "id",
            "int",
            "multipicklist",
            "percent",
            "phone",
            "picklist",
            "string",
            "textarea",
            "time",
            "url",
            "reference"
        };

        /// <summary>
        /// Id and reference filters allow only equal and not-equal comparisons.
        /// </summary>
        private const FilterOperator IdOperators = FilterOperator.EqualTo | FilterOperator.NotEqualTo;

        private readonly IDesignContext _context;
        private readonly bool _publishAllFields;
        private readonly bool _designFilters;
        /// <summary>
        /// Compares without case, so the labels "Name" and "name" count as the same.
        /// </summary>
        private readonly ISet<string> _outputNames = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

        public GetRecordOutputDesigner(IDesignContext context, bool publishAllFields, bool designFilters)
        {
            _context = context;
            _publishAllFields = publishAllFields;
            _designFilters = designFilters;
        }

        /// <summary>
        /// Yields the labels of sortable fields in schema order; GetRecordDesigner offers them as
        /// OrderBy options.
        /// </summary>
        public static IList<string> GetOrderByFields(ObjectInfo obj)
        {
            return obj
                .Fields
                .Where(field => field.Sortable)
                .Select(field => field.Label)
                .ToList();
        }

        public void DesignOutputAndFilter(FieldInfo field)
        {
            // The output check and the filter check are independent, so one field can produce
            // both.
            if (ShouldPublishField(field, _publishAllFields))
            {
                DesignOutput(field);
            }

            if (_designFilters && ShouldFilterBy(field))
            {
                DesignFilter(field);
            }
        }

        /// <summary>
        /// A label that an earlier output already shows is replaced by the field name, the key
        /// RecordPublisher publishes that field under.
        /// </summary>
        private void DesignOutput(FieldInfo field)
        {
            // The output name is always field.Name; only the shown label changes. For two fields
            // labeled "Owner" with names OwnerId and Owner__c, the second is shown as "Owner__c".
            // That name is also recorded, so a later field labeled "Owner__c" is shown by its own
            // name.
            string label = _outputNames.Contains(field.Label) ? field.Name : field.Label;
            _outputNames.Add(label);
            DesignOutput(field.Name, label, field.Type);
        }

        private void DesignOutput(string name, string label, string fieldType)
        {
            var builder = _context.AddOutput(name).WithDisplayName(label);
            
            // Types with no case here, boolean among them, are published as string.
            switch (fieldType)
            {
                case "datetime":
                case "date":
                case "time":
                    builder.WithDataType(typeof(System.DateTime));
                    break;
                case "byte":
                    builder.WithDataType(typeof(byte));
                    break;
                case "int":
                    builder.WithDataType(typeof(int));
                    break;
                case "currency":
                case "double":
                case "percent":
                    builder.WithDataType(typeof(double));
                    break;
                default:
                    builder.WithDataType(typeof(string));
                    break;
            }
        }

        private void DesignFilter(FieldInfo field)
        {
            IActivityFilterBuilder builder = _context.AddFilter(field.Name).WithDisplayName(field.Label);

            // Types that FieldType.IsStringType accepts are handled before the switch, so they get
            // plain string with no operator or option limits.
            if (FieldType.IsStringType(field.Type))
            {
                builder.WithDataType(typeof(string));
            }
            else switch (field.Type)
            {
                case "id":
                    builder.WithDataType(typeof(string)).WithOperators(IdOperators);
                    break;
                case "datetime":
                case "date":
                case "time":
                    builder.WithDataType(typeof(System.DateTime));
                    break;
                case "boolean":
                    builder.WithDataType(typeof(bool));
                    break;
                case "byte":
                    builder.WithDataType(typeof(byte));
                    break;
                case "int":
                    builder.WithDataType(typeof(int));
                    break;
                case "currency":
                case "percent":
                case "double":
                    builder.WithDataType(typeof(double));
                    break;
                case "reference":
                    builder.WithDataType(typeof(string)).WithOperators(IdOperators);
                    break;
                case "picklist":
                case "combobox":
                    // Picklist filters offer the field's labels as their options.
                    builder.WithDataType(typeof(string)).WithOptions(field.GetPicklistLabels());
                    break;
            }
        }

        /// <summary>
        /// For example, with publishAllFields false, an ordinary string field is skipped, while
        /// CreatedDate of type datetime is published. A type missing from OutputFieldTypes is never
        /// published.
        /// </summary>
        public static bool ShouldPublishField(FieldInfo field, bool publishAllFields)
        {
            return
                OutputFieldTypes.Contains(field.Type)
                && (publishAllFields || IsSummaryField(field));
        }

        private static bool ShouldFilterBy(FieldInfo field)
        {
            return FilterFieldTypes.Contains(field.Type) && field.Filterable;
        }

        private static bool IsSummaryField(FieldInfo field)
        {
            // A field is a summary field if it is an id, a name field, an external id, unique, or
            // is named exactly CreatedDate or LastModifiedDate.
            return
                field.Type == "id"
                || field.NameField
                || field.ExternalId
                || field.Unique
                || field.Name == "CreatedDate"
                || field.Name == "LastModifiedDate";
        }
    }
}
