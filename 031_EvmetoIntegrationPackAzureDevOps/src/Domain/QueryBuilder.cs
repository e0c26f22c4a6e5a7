/*
 * Turns the activity's filters into WIQL query text, using the work item field definitions. Build
 * makes a plain query with an optional Where clause. The three monitor builders start from a fixed
 * created-date or changed-date condition at or after a timestamp, append each filter with AND, and
 * sort by that date. For every filter the field is looked up, GetRelation supplies the operator,
 * and GetValue formats the value according to the field's type.
 */
namespace Evmeto.IntegrationPack.Azure.DevOps.Domain
{
    using System;
    using System.Globalization;
    using System.Text;
    using Common;
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using Microsoft.TeamFoundation.WorkItemTracking.Client;

    /// <summary>
    /// Builds WIQL queries on the fly
    /// </summary>
    public class QueryBuilder
    {
        /// <summary>
        /// With no filters the result is just "Select * From WorkItems". With filters Title EqualTo
        /// a and State NotEqualTo b, it becomes "Select * From WorkItems Where [System.Title] = 'a'
        /// AND [System.State] &lt;&gt; 'b'", given those fields' reference names.
        /// </summary>
        public static string Build(IFilterCollection filters, FieldDefinitionCollection fields)
        {
            var queryStringBuilder = new StringBuilder();
            queryStringBuilder.Append("Select * From WorkItems");

            // whereAdded writes Where before the first filter only, and andAdded writes AND before
            // every later filter.
            var whereAdded = false;
            var andAdded = false;

            foreach (var filter in filters)
            {
                var field = GetFieldDefinition(filter.Name, fields);

                if (!whereAdded)
                {
                    queryStringBuilder.Append(" Where");
                    whereAdded = true;
                }

                if (andAdded)
                {
                    queryStringBuilder.Append(" AND");
                }

                // The clause uses the field's reference name in brackets, not the display name
                // carried by the filter.
                queryStringBuilder.Append(string.Format(" [{0}]", field.ReferenceName));
                queryStringBuilder.Append(GetRelation(filter));
                queryStringBuilder.Append(GetValue(filter, fields));

                andAdded = true;
            }

            return queryStringBuilder.ToString();
        }

        public static string BuildForNewMonitor(IFilterCollection filters, FieldDefinitionCollection fields, DateTime timestamp)
        {
            var queryStringBuilder = new StringBuilder();
            // The bound is inclusive, so an item created exactly at timestamp matches. The "o"
            // format keeps the Kind: a UTC value ends in Z, a local value carries its offset, and
            // an unspecified one has neither.
            queryStringBuilder.Append(
                "Select * From WorkItems Where [System.CreatedDate] >= '" + timestamp.ToString("o") + "'");

            foreach (var filter in filters)
            {
                var field = GetFieldDefinition(filter.Name, fields);

                // The date condition already opens the Where clause, so every filter is prefixed
                // with AND.
                queryStringBuilder.Append(" AND");
                queryStringBuilder.Append(string.Format(" [{0}]", field.ReferenceName));
                queryStringBuilder.Append(GetRelation(filter));
                queryStringBuilder.Append(GetValue(filter, fields));
            }

            // Ordering by creation date returns the oldest new items first.
            queryStringBuilder.Append(" order by [System.CreatedDate]");

            return queryStringBuilder.ToString();
        }

        public static string BuildForUpdatedMonitor(IFilterCollection filters, FieldDefinitionCollection fields, DateTime timestamp)
        {
            var queryStringBuilder = new StringBuilder();
            // The second condition drops items whose changed date equals their created date,
            // meaning items not changed after creation, so only updates are reported.
            queryStringBuilder.Append("Select * From WorkItems Where [System.ChangedDate] >= '" + timestamp.ToString("o") + "' AND [System.ChangedDate] > [System.CreatedDate]");

            foreach (var filter in filters)
            {
                var field = GetFieldDefinition(filter.Name, fields);

                queryStringBuilder.Append(" AND");
                queryStringBuilder.Append(string.Format(" [{0}]", field.ReferenceName));
                queryStringBuilder.Append(GetRelation(filter));
                queryStringBuilder.Append(GetValue(filter, fields));
            }

            queryStringBuilder.Append(" order by [System.ChangedDate]");

            return queryStringBuilder.ToString();
        }

        public static string BuildForNewAndUpdatedMonitor(IFilterCollection filters, FieldDefinitionCollection fields, DateTime timestamp)
        {
            var queryStringBuilder = new StringBuilder();
            // Only the changed date is bounded here. Unlike the updated query, items whose changed
            // date equals their created date are kept.
            queryStringBuilder.Append("Select * From WorkItems Where [System.ChangedDate] >= '" + timestamp.ToString("o") + "'");

            foreach (var filter in filters)
            {
                var field = GetFieldDefinition(filter.Name, fields);

                queryStringBuilder.Append(" AND");
                queryStringBuilder.Append(string.Format(" [{0}]", field.ReferenceName));
                queryStringBuilder.Append(GetRelation(filter));
                queryStringBuilder.Append(GetValue(filter, fields));
            }

            queryStringBuilder.Append(" order by [System.ChangedDate]");

            return queryStringBuilder.ToString();
        }

        private static FieldDefinition GetFieldDefinition(string fieldName, FieldDefinitionCollection fields)
        {
            // The filter name "Work Item Id", the same text as Names.WorkItemId, maps to the field
            // named ID. Any other filter name is used as the field name unchanged.
            return fieldName == "Work Item Id" ? fields["ID"] : fields[fieldName];
        }

        private static string GetRelation(IFilterCriteria filterCriteria)
        {
            switch (filterCriteria.Relation)
            {
                case Relation.EqualTo:
                    return " = ";
                case Relation.NotEqualTo:
                    return " <> ";
                case Relation.GreaterThan:
                // The "occurred since" and "occurs by" relations share the strict operators, so a
                // date equal to the filter value is excluded.
                case Relation.GreaterThanOrOccurredSince:
                    return " > ";
                case Relation.LessThan:
                case Relation.LessThanOrOccursBy:
                    return " < ";
                case Relation.GreaterThanOrEqualTo:
                    return " >= ";
                case Relation.LessThanOrEqualTo:
                    return " <= ";
                case Relation.Contains:
                    return " Contains ";
                case Relation.DoesNotContain:
                    return " NOT CONTAINS ";
                default:
                    // Any other relation throws, which aborts building the whole query.
                    throw new ApplicationException("Specified relation not supported.");
            }
        }

        private static string GetValue(IFilterCriteria filterCriteria, FieldDefinitionCollection fields)
        {
            var fieldType = GetFieldDefinition(filterCriteria.Name, fields).FieldType;

            switch (fieldType)
            {
                case FieldType.DateTime:
                {
                    var date = filterCriteria.Value.AsDateTime();
                    // The date is quoted in round-trip format, so its kind decides whether the
                    // text ends in Z, an offset, or nothing.
                    return string.Format("'{0}'", date.ToString("o"));
                }
                case FieldType.Integer:
                {
                    var intValue = 0;

                    // int.TryParse with its default style accepts surrounding whitespace and a
                    // sign. The parsed number is written back, so " 42 " becomes 42, and "4.2"
                    // throws.
                    if (!int.TryParse(filterCriteria.Value.AsString(), out intValue))
                    {
                        throw new ApplicationException(string.Format(CultureInfo.InvariantCulture,
                            "Field: \"{0}\" expecting numeric value.", filterCriteria.Name));
                    }
                    return string.Format("{0}", intValue);
                }
                case FieldType.Double:
                {
                    var doubleValue = 0.0;

                    // The parse here is only a check. The original text, not the parsed number, is
                    // inserted unquoted.
                    if (!double.TryParse(filterCriteria.Value.AsString(), out doubleValue))
                    {
                        throw new ApplicationException(string.Format(CultureInfo.InvariantCulture,
                            "Field: \"{0}\" expecting numeric value.", filterCriteria.Name));
                    }
                    return string.Format("{0}", filterCriteria.Value.AsString());
                }
                case FieldType.Boolean:
                    // Boolean values are inserted unquoted, exactly as given.
                    return string.Format("{0}", filterCriteria.Value.AsString());
                default:
                    // Every other field type is quoted, with each single quote doubled. For
                    // example, it's becomes 'it''s', and a null value becomes ''.
                    return string.Format("'{0}'", (filterCriteria.Value.AsString() ?? string.Empty).Replace("'", "''"));
            }
        }
    }
}
