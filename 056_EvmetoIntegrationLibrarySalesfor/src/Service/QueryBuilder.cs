/*
 * Collects a SOQL query's object, fields, filters, sort order and optional record limit, and Build
 * assembles them in the fixed order SELECT, FROM, WHERE, ORDER BY, LIMIT. Filters are ANDed in
 * insertion order unless a filter structure is set. With a structure, its 1-based numbers are
 * rewritten to format placeholders and filled with the filters by position. Build throws
 * SalesforceServiceException when the object type or fields are missing. Static helpers wrap
 * common one-shot queries.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Salesforce.Extensions;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.IntegrationLibrary.Salesforce.Service
{
    public class QueryBuilder
    {
        private readonly string _objectType;
        /// <summary>
        /// Null until AddFilterStructure is called; null or empty selects the plain AND clause.
        /// </summary>
        private string _filterStructure;
        private readonly List<string> _fields = new List<string>();
        private readonly List<OrderBy> _orderBy = new List<OrderBy>();
        private readonly List<Filter> _filters = new List<Filter>();

        public QueryBuilder(string objectType)
        {
            _objectType = objectType;
        }

        public QueryBuilder(string objectType, string field)
        {
            _objectType = objectType;
            _fields.Add(field);
        }

        public QueryBuilder(string objectType, IEnumerable<string> fields)
        {
            _objectType = objectType;
            _fields.AddRange(fields);
        }

        /// <summary>
        /// Takes only each field's name and reuses the string overload.
        /// </summary>
        public QueryBuilder(string objectType, IEnumerable<FieldInfo> fields): this(objectType,
            fields.Select(f => f.Name))
        {
        }

        /// <summary>
        /// Null leaves out the LIMIT clause; e.g. 10 appends " LIMIT 10".
        /// </summary>
        public uint? RecordLimit { get; set; }

        public void AddField(string fieldName)
        {
            _fields.Add(fieldName);
        }

        /// <summary>
        /// Duplicates are not removed here; LookupQueryBuilder checks Contains before adding.
        /// </summary>
        public void AddFields(ICollection<string> fieldNames)
        {
            _fields.AddRange(fieldNames);
        }


        public void AddOrderBy(string fieldName, bool desc = false)
        {
            _orderBy.Add(new OrderBy(fieldName, desc));
        }

        public void AddOrderBy(ICollection<OrderBy> orderBy)
        {
            _orderBy.AddRange(orderBy);
        }


        public virtual string Build()
        {
            if (_objectType.IsNullOrEmpty())
                throw new SalesforceServiceException("Object type must be provided.");

            var whereClause = _filterStructure.IsNullOrEmpty() ? Where : StructuredWhere;

            // Each optional clause carries its own leading space, so a missing clause leaves no
            // extra space, e.g. "SELECT Id,Name FROM Account ORDER BY Name".
            return $"SELECT {Fields} FROM {_objectType}{whereClause}{OrderBy}{Limit}";
        }

        private string Fields
        {
            get
            {
                if (_fields == null || _fields.Count == 0)
                    throw new SalesforceServiceException("Query fields must be provided.");

                return string.Join(",", _fields);
            }
        }

        private string Where
        {
            get
            {
                if (_filters == null || _filters.Count == 0)
                    return string.Empty;

                var filterExpression = string.Empty;
                // With filters a, b and c the loop builds "a AND b AND c", which is then wrapped
                // in one pair of parentheses.
                foreach (var filter in _filters)
                {
                    filterExpression = filterExpression.IsNullOrEmpty()
                        ? $"{filter}"
                        : $"{filterExpression} AND {filter}";
                }

                return $" WHERE ({filterExpression})";
            }
        }

        private string StructuredWhere
        {
            get
            {
                if (_filters == null || _filters.Count == 0)
                    return string.Empty;

                // This converts our filter structure from standard numbers, to .NET format numbers
                // e.g. "1 AND (2 OR 3)" converts to "{0} AND ({1} OR {2})"
                var filterParameters = _filters.Select(f => (object)f.ToString()).ToArray();
                // string.Format throws FormatException when the structure names a number larger
                // than the filter count; filters the structure does not name are left out of the
                // clause.
                var formattedFilters = string.Format(GetFilterStructureFormat(), filterParameters);

                return $" WHERE ({formattedFilters})";
            }
        }

        private string GetFilterStructureFormat()
        {
            // Splitting on spaces, then '(' and then ')' isolates bare numbers even when they
            // touch parentheses, e.g. "(1" gives "" and "1"; rejoining with the same separators
            // restores the layout.
            var components = _filterStructure.Split(' ');

            for (var i = 0; i < components.Length; i++)
            {
                var parentheses = components[i].Split('(');

                for (var j = 0; j < parentheses.Length; j++)
                {
                    var filterNumbers = parentheses[j].Split(')');

                    for (var k = 0; k < filterNumbers.Length; k++)
                    {
                        // Only whole integers change, each shifted down by one: "(1 OR 2) AND 3"
                        // becomes "({0} OR {1}) AND {2}", while words like AND and OR fail
                        // TryParse and stay.
                        if (int.TryParse(filterNumbers[k], out var filterNumber))
                            filterNumbers[k] = $"{{{filterNumber - 1}}}";
                    }

                    var filterComponent = string.Join(")", filterNumbers);
                    parentheses[j] = filterComponent;
                }

                var parenthesesComponent = string.Join("(", parentheses);
                components[i] = parenthesesComponent;
            }

            return string.Join(" ", components);
        }

        private string OrderBy
        {
            get
            {
                if (_orderBy == null || _orderBy.Count == 0)
                    return string.Empty;

                // Each OrderBy renders through its ToString, e.g. "Priority DESC,State".
                return $" ORDER BY {string.Join(",", _orderBy)}";
            }
        }

        public string Limit
        {
            get
            {
                if (!RecordLimit.HasValue)
                    return string.Empty;

                return $" LIMIT {RecordLimit.Value}";
            }
        }

        public static string BuildRecordCountQuery(string objectType)
        {
            var queryBuilder = new QueryBuilder(objectType);
            // count() is passed as the only field, giving "SELECT count() FROM " followed by the
            // object type.
            queryBuilder.AddField("count()");

            return queryBuilder.Build();
        }

        public static string BuildQuery(string objectType, string fields)
        {
            var queryBuilder = new QueryBuilder(objectType);
            // The whole string becomes one field entry, so a comma-separated list like "Id,Name"
            // passes into SELECT as written.
            queryBuilder.AddField(fields);

            return queryBuilder.Build();
        }

        public static string BuildQuery(string objectType, ICollection<string> fields)
        {
            var queryBuilder = new QueryBuilder(objectType);
            queryBuilder.AddFields(fields);

            return queryBuilder.Build();
        }

        public static string BuildQuery(string objectType, ICollection<string> fields, string orderBy)
        {
            var queryBuilder = new QueryBuilder(objectType);
            queryBuilder.AddFields(fields);
            queryBuilder.AddOrderBy(orderBy);

            return queryBuilder.Build();
        }

        public static string BuildQuery(string objectType, ICollection<string> fields, ICollection<Filter> filters,
            ICollection<OrderBy> orderBy)
        {
            var queryBuilder = new QueryBuilder(objectType);
            queryBuilder.AddFields(fields);
            queryBuilder.AddFilters(filters);
            queryBuilder.AddOrderBy(orderBy);

            return queryBuilder.Build();
        }

        public void AddFilter(Filter filter)
        {
            _filters.Add(filter);
        }

        public void AddFilters(ICollection<Filter> filters)
        {
            _filters.AddRange(filters);
        }

        /// <summary>
        /// The structure is stored as given and is only checked when Build formats it.
        /// </summary>
        public void AddFilterStructure(string filterStructure)
        {
            _filterStructure = filterStructure;
        }
    }

    /// <summary>
    /// Order by component in SOQL.
    /// Note that only a single order by component makes sense e.g. "ORDER BY Priority Asc, State Asc" for sorting by priority -> state. "ORDER BY" is added by the <see cref="QueryBuilder"/>
    /// This component does not include ORDER BY.
    /// </summary>
    public class OrderBy
    {
        private readonly string _fieldName;
        private readonly bool _desc;

        public OrderBy(string fieldName, bool desc = false)
        {
            _fieldName = fieldName;
            _desc = desc;
        }

        /// <summary>
        /// Ascending is the SOQL default, so only descending adds a suffix: "Name DESC" versus
        /// "Name".
        /// </summary>
        public override string ToString()
        {
            var sortOrder = _desc ? " DESC" : string.Empty;
            return _fieldName + sortOrder;
        }
    }
}
