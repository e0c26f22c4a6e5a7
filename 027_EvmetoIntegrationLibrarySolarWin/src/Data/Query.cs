/*
 * Builds a SELECT text from a field list, a FROM clause string, an optional TOP limit, ANDed
 * filters and an ORDER BY. The implicit string conversion runs Build, which appends these clauses
 * in that fixed order. Every column is aliased by its bracketed display name, and DateTime columns
 * fall back to NullDateTime through ISNULL. The copy constructor puts the fields and filters into
 * new lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evmeto.IntegrationLibrary.SolarWinds.Extensions;

namespace Evmeto.IntegrationLibrary.SolarWinds.Data
{
	public class Query
	{
		public static string NullDateTime = "1900-01-01 00:00:00.000";

		public Query(IList<FieldInfo> fields, string tables)
		{
			Fields = fields;
			Tables = tables;
		}

		public Query(FieldInfo field, string tables)
			: this(new List<FieldInfo>() { field }, tables)
		{
		}

		public Query(Query other)
		{
			Fields = new List<FieldInfo>(other.Fields);
			Tables = other.Tables;

			RecordLimit = other.RecordLimit;
			Filters = new List<Filter>(other.Filters);

			OrderBy = other.OrderBy;
			Descending = other.Descending;
		}

		public IList<FieldInfo> Fields { get; }
		public string Tables { get; }
		public int? RecordLimit { get; set; }
		public IList<Filter> Filters { get; set; } = new List<Filter>();
		public string OrderBy { get; set; }
		public bool? Descending { get; set; }

		public static implicit operator string(Query q) => q.Build();

		private string Build()
		{
			StringBuilder query = new StringBuilder();
			query.AppendLine("SELECT");

			AddRecordLimit(query);
			AddQueryFields(query);
			AddTables(query);

			AddFilters(query);
			AddOrderBy(query);

			return query.ToString();
		}

		private void AddRecordLimit(StringBuilder query)
		{
			if (RecordLimit.HasValue)
			{
				// A limit of zero or less adds no TOP clause.
				if (RecordLimit.Value > 0)
				{
					query.AppendLine($"TOP {RecordLimit.Value}");
				}
			}
		}

		private void AddQueryFields(StringBuilder query)
		{
			IEnumerable<string> formattedFields = Fields.Select(FormatQueryField);
			query.AppendLine(string.Join(",\n", formattedFields));
		}

		private static string FormatQueryField(FieldInfo field)
		{
			return field.Type == FieldType.DateTime
				? FormatQueryFieldDateTime(field)
				: FormatQueryFieldDefault(field);
		}

		private static string FormatQueryFieldDateTime(FieldInfo f)
		{
			// A field Created with label "Created On" becomes "ISNULL(Created,
			// DATETIME('1900-01-01 00:00:00.000')) AS [Created On]".
			return "ISNULL(" + f.Name + ", DATETIME('" + NullDateTime + "')) AS [" + f.DisplayName + "]";
		}

		private static string FormatQueryFieldDefault(FieldInfo field)
		{
			return field.Name + " AS [" + field.DisplayName + "]";
		}

		private void AddTables(StringBuilder query)
		{
			query.AppendLine("FROM");
			query.AppendLine(Tables);
		}

		private void AddFilters(StringBuilder query)
		{
			// A null or empty filter list leaves out WHERE entirely.
			if (Filters == null || Filters.Count == 0)
			{
				return;
			}

			string andFilters = string.Join(" AND ", Filters.Select(f => f.ToString()));
			query.AppendLine("WHERE " + andFilters);
		}

		private void AddOrderBy(StringBuilder query)
		{
			if (OrderBy.IsNullOrEmpty())
			{
				return;
			}

			// OrderBy may hold either a label or a column name; the column name is what gets
			// emitted. An unknown name throws.
			string name = GetField(OrderBy).Name;
			// A null Descending sorts ascending.
			string descOrder = Descending.HasValue && Descending.Value ? "DESC" : "ASC";

			query.AppendLine(" ORDER BY " + name + " " + descOrder);
		}

		private FieldInfo GetField(string name)
		{
			return FieldInfo.GetField(name, Fields);
		}
	}
}
