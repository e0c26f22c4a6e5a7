/*
 * Turns a collection of filter objects into a JQL query string. Each PSObject is parsed into a
 * FilterDescriptor, its name is resolved through the RuntimeMapper's autocomplete entries, and
 * each supported filter becomes a clause of field, operator and value. The clauses are joined with
 * AND and followed by an ORDER BY on created. The value text depends on the field's first declared
 * type and, for dates, on the field schema fetched by clause name.
 */
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Extensions;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using Evmeto.Atlassian.Jira.Exceptions;
using System.Text;

namespace Evmeto.Atlassian.Jira.Domain
{
	public class QueryBuilder
	{
		private readonly RuntimeMapper _mapper;
		private readonly ValueConverter _valueConverter = new ValueConverter();

		public QueryBuilder(RuntimeMapper mapper)
		{
			_mapper = mapper;
		}

		public string BuildQuery(ICollection<PSObject> source, bool ascending)
		{
			// An empty collection is rejected before any parsing, and an unknown field name stops
			// the whole build with InvalidField.
			if (!source.Any())
			{
				throw ExceptionFactory.NoFilterException();
			}

			FilterDescriptorParser descriptorParser = new FilterDescriptorParser();
			List<string> queryCommands = new List<string>();
			foreach (var item in source)
			{
				FilterDescriptor filterDescriptor = descriptorParser.ParseFilter(item);
				if (!_mapper.TryGetAutocomplete(filterDescriptor.Name, out AutocompleteMeta autocompleteMeta))
				{
					throw ExceptionFactory.InvalidField(filterDescriptor.Name);
				}

				// Filters whose field fails FilterSupported are skipped without error, so if none
				// pass, the result starts directly with the ORDER BY part.
				if (autocompleteMeta.FilterSupported())
				{
					string finalFilter = BuildQuery(filterDescriptor, autocompleteMeta);
					queryCommands.Add(finalFilter);
				} 
			}

			// For example, summary Contains abc and priority EqualTo High, with ascending false,
			// give summary ~ "abc" AND priority = "High" ORDER BY created DESC.
			return string.Format(CultureInfo.InvariantCulture,
								 @"{0} ORDER BY created {1}",
								 string.Join(" AND ", queryCommands),
								 ascending ? "ASC" : "DESC");
		}

		private string BuildQuery(FilterDescriptor criteria, AutocompleteMeta autocompleteMeta)
		{
			StringBuilder sb = new StringBuilder();

			// The field is written as the metadata value, keeping any surrounding double quotes
			// that value carries.
			sb.Append(autocompleteMeta.Value);

			sb.Append(BuildOperator(criteria));

			sb.Append(BuildValue(criteria, autocompleteMeta));

			return sb.ToString();
		}

		private string BuildOperator(FilterDescriptor criteria)
		{
			StringBuilder sb = new StringBuilder();

			// Each operator maps to its JQL symbol padded with spaces; an operator outside these
			// cases appends nothing.
			switch (criteria.Operator)
			{
				case FilterOperator.Contains:
					{
						sb.Append(" ~ ");
						break;
					}
				case FilterOperator.DoesNotContain:
					{
						sb.Append(" !~ ");
						break;
					}
				case FilterOperator.EqualTo:
					{
						sb.Append(" = ");
						break;
					}
				case FilterOperator.GreaterThan:
					{
						sb.Append(" > ");
						break;
					}
				case FilterOperator.GreaterThanOrEqualTo:
					{
						sb.Append(" >= ");
						break;
					}
				case FilterOperator.LessThan:
					{
						sb.Append(" < ");
						break;
					}
				case FilterOperator.LessThanOrEqualTo:
					{
						sb.Append(" <= ");
						break;
					}
				case FilterOperator.NotEqualTo:
					{
						sb.Append(" != ");
						break;
					}
			}
			return sb.ToString();
		}

		private string BuildValue(FilterDescriptor criteria, AutocompleteMeta autocompleteMeta)
		{
			StringBuilder sb = new StringBuilder();
			// Only the first entry of Types decides the value format, and First throws if Types is
			// empty.
			string fieldType = autocompleteMeta.Types.First();
			switch (fieldType)
			{
				case "java.util.Date":
				{
					// The clause lookup needs the bare name, so outer quotes are stripped first; a
					// date schema gives yyyy-MM-dd, a datetime schema gives a quoted local time,
					// and any other schema type appends nothing.
					FieldMeta fieldMeta = _mapper.GetFieldMetaByClauseName(RemoveBeginAndEndQuotes(autocompleteMeta.Value));
					switch (fieldMeta.Schema.Type)
					{
						case "date":
							sb.Append(BuildDateValue(criteria));
							break;

						case "datetime":
							sb.Append(BuildDateTimeValue(criteria));
							break;
					}

					break;
				}
				case "com.atlassian.jira.types.Duration":
				{
					sb.Append(BuildDurationValue(criteria));
					break;
				}
				case "com.atlassian.jira.issue.Issue":
				{
					sb.Append(BuildIssueValue(criteria));
					break;
				}
				default:
				{
					sb.Append(BuildStringValue(criteria));
					break;
				}
			}
			return sb.ToString();
		}

		private string BuildIssueValue(FilterDescriptor criteria)
		{
			string value = _valueConverter.Convert<string>(criteria.Value) ?? string.Empty;
            // Issue values are inserted without quotes; an empty or missing value becomes the JQL
            // keyword null.
            return value.IsNullOrEmpty() ? "null" : $"{value}";
        }

		private string BuildStringValue(FilterDescriptor criteria)
		{
			string value = _valueConverter.Convert<string>(criteria.Value) ?? string.Empty;
            // Strings are double-quoted with inner double quotes backslash-escaped, so say "hi"
            // becomes "say \"hi\""; an empty value becomes null.
            return value.IsNullOrEmpty() ? "null" : $"\"{value.Replace("\"", "\\\"")}\"";
        }

        private string BuildDateValue(FilterDescriptor criteria)
		{
			DateTime value = _valueConverter.Convert<DateTime>(criteria.Value);
			return value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}

		private string BuildDateTimeValue(FilterDescriptor criteria)
		{
			DateTime value = _valueConverter.Convert<DateTime>(criteria.Value);
			// The value is converted to local time and then written as yyyy-MM-dd HH:mm inside
			// double quotes.
			return string.Format(CultureInfo.InvariantCulture, "\"{0:yyyy-MM-dd HH:mm}\"", value.ToLocalTime());
		}

		private string BuildDurationValue(FilterDescriptor criteria)
		{
			TimeSpan value = _valueConverter.Convert<TimeSpan>(criteria.Value);
			return "\"" + value.ToJiraTimeValueString() + "\"";
		}

        private string RemoveBeginAndEndQuotes(string value)
        {
			// A value is unquoted only when it both starts and ends with a double quote.
			if (value.StartsWith("\"") && value.EndsWith("\""))
			{
				value = value.Remove(0, 1);
				value = value.Remove(value.Length - 1, 1);
				return value;
			}
            return value;

		}
	}
}
