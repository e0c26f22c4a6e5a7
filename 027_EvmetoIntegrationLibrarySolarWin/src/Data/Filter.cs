/*
 * Renders one WHERE condition for a field, an operator and a value as a parenthesised string. Both
 * the implicit string conversion and ToString call Build. A null value or the "<NULL>" marker
 * gives an IS or IS NOT test. Any other value is formatted by the field's type, and the IN
 * operator gets a comma-joined list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationLibrary.SolarWinds.Exceptions;

namespace Evmeto.IntegrationLibrary.SolarWinds.Data
{
	public class Filter
	{
		public const string ListSeparator = ",";
		private const string NullValue = "<NULL>";
		private const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fffZ";

		public Filter(FieldInfo field, string op, object value)
		{
			Field = field;
			Op = op;
			Value = value;
		}

		public FieldInfo Field { get; }
		public string Op { get; }
		public object Value { get; }

		public static implicit operator string(Filter filter) => filter.Build();

		/// <summary>
		/// Returning this goes through the implicit operator, so the result is the built condition.
		/// </summary>
		public override string ToString() => this;

		private string Build()
		{
			return IsNullValue(Value)
				? BuildNullFilter()
				: BuildFilter();
		}

		public static bool IsNullValue(object value)
		{
			// A string equal to "<NULL>" counts as null, just like a real null.
			return value == null || value.Equals(NullValue);
		}

		private string BuildFilter()
		{
			string filter = IsListOperator(Op) ? FormatListValue(Value) : FormatValue(Value);
			return FormatFilter(filter);
		}

		private string FormatFilter(string value)
		{
			// These three operators also match rows where the column is null. With an int field
			// Age, "<" and 5 give "(Age < 5 OR Age IS NULL)", while ">" gives "(Age > 5)".
			return Op == Operator.NotEq || Op == Operator.Lt || Op == Operator.Lte
				? "(" + Field.Name + " " + Op + " " + value + " OR " + Field.Name + " IS NULL)"
				: "(" + Field.Name + " " + Op + " " + value + ")";
		}

		private static bool IsListOperator(string op)
		{
			return op == Operator.In;
		}

		private string FormatListValue(object value)
		{
			IEnumerable<string> values;
			switch (value)
			{
				case string str:
					// "a, b" splits into "a" and " b"; the Trim below removes the space.
					values = str.Split(ListSeparator[0]);
					break;

				case IEnumerable<string> _:
					values = (IEnumerable<string>)value;
					break;

				case IEnumerable<int> _:
					values = ((IEnumerable<int>)value).Select(item => "" + item);
					break;

				case IEnumerable<long> _:
					values = ((IEnumerable<long>)value).Select(item => "" + item);
					break;

				case IEnumerable<double> _:
					// The invariant culture keeps a dot as the decimal point whatever the machine
					// locale.
					values = ((IEnumerable<double>)value).Select(item => item.ToString(CultureInfo.InvariantCulture));
					break;

				case IEnumerable<Guid> _:
					values = ((IEnumerable<Guid>)value).Select(item => "" + item);
					break;

				default:
					// value cannot be null here, because null values take the NULL-filter path.
					throw new SolarWindsServiceException("Invalid filter list of type " + value.GetType().FullName);
			}

			// Each item is formatted by the field's type. A string field turns ["a","b"] into
			// "('a','b')", while an int field leaves the numbers unquoted.
			IEnumerable<string> valueList = values.Select(item => FormatValue(item.Trim()));
			return "(" + string.Join(ListSeparator, valueList) + ")";
		}

		private string BuildNullFilter()
		{
			return "(" + Field.Name + " " + NullOp(Op) + " NULL)";
		}

		/// <summary>
		/// Only "=" and "IS" become IS, and only "!=" and "IS NOT" become IS NOT. For example, Name
		/// = null gives "(Name IS NULL)". Any other operator throws.
		/// </summary>
		private static string NullOp(string op)
		{
			switch (op)
			{
				case Operator.Eq:
				case Operator.Is:
					return Operator.Is;

				case Operator.NotEq:
				case Operator.IsNot:
					return Operator.IsNot;

				default:
					throw new SolarWindsServiceException("Operator " + op + " is not supported with NULL filter value.");
			}
		}

		/// <summary>
		/// Unknown type names fall back to quoted string formatting.
		/// </summary>
		private string FormatValue(object value)
		{
			string type = Field.Type;
			switch (type)
			{
				case FieldType.String:
				case FieldType.Guid:
					return FormatStringValue(value);

				case FieldType.Double:
				case FieldType.Long:
				case FieldType.Int:
					return FormatNumberValue(value);

				case FieldType.Bool:
					return FormatBoolValue(value);

				case FieldType.DateTime:
					return FormatDateTimeValue(value);

				default:
					return FormatStringValue(value);
			}
		}

		private static string FormatDateTimeValue(object value)
		{
			const string quote = "'";

			// Local times are converted to UTC so that the "Z" suffix in the format holds. Strings
			// are read with DateTime.Parse in the current culture.
			DateTime dt = DateTime(value).ToUniversalTime();

			return quote + dt.ToString(DateTimeFormat) + quote;
		}

		private static DateTime DateTime(object value)
		{
			if (value is DateTime time)
			{
				return time;
			}

			if (value is string str)
			{
				return System.DateTime.Parse(str);
			}

			throw new SolarWindsServiceException(string.Format("Cannot extract DateTime value from {0}.", value));
		}

		private static string FormatBoolValue(object value)
		{
			// true becomes "TRUE".
			return string.Format("{0}", value).ToUpper();
		}

		private static string FormatNumberValue(object value)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}", value);
		}

		private static string FormatStringValue(object value)
		{
			// Inner single quotes are doubled: O'Neil becomes 'O''Neil'.
			return string.Format("'{0}'", value?.ToString().Replace("'", "''"));
		}

		public static class Operator
		{
			public const string Eq = "=";
			public const string NotEq = "!=";
			public const string Gt = ">";
			public const string Gte = ">=";
			public const string Lt = "<";
			public const string Lte = "<=";
			public const string Like = "LIKE";
			public const string NotLike = "NOT LIKE";
			public const string Is = "IS";
			public const string IsNot = "IS NOT";
			public const string In = "IN";
		}
	}
}
