/*
 * Holds one filter condition: the field name, the operator and the value to compare against, plus
 * a case-sensitivity flag. The constructor fixes name, operator and value for the life of the
 * object, while IgnoreCase stays settable and starts false. The static factory methods each call
 * the constructor with a fixed FilterOperator, so they never set IgnoreCase; callers that need it
 * set it afterwards in an object initializer, as the parser does.
 */
using System;

namespace Evmeto.IntegrationModule.Common
{
	[Serializable]
	public sealed class FilterDescriptor
	{
		/// <summary>
		/// Name must not be null, but value may be null, so a filter can compare against a missing
		/// value.
		/// </summary>
		public FilterDescriptor(string name, FilterOperator @operator, object value)
		{
			Name = name ?? throw new ArgumentNullException(nameof(name));
			Value = value;
			Operator = @operator;
		}

		/// <summary>
		/// The only mutable member, so it can be set after construction by an initializer.
		/// </summary>
		public bool IgnoreCase { get; set; }

		public string Name { get; }

		public FilterOperator Operator { get; }

		public object Value { get; }

		/// <summary>
		/// Each factory pins one operator; a null name still throws from the constructor.
		/// </summary>
		public static FilterDescriptor After(string name, object value) => new FilterDescriptor(name, FilterOperator.After, value);

		public static FilterDescriptor Before(string name, object value) => new FilterDescriptor(name, FilterOperator.Before, value);

		public static FilterDescriptor Contains(string name, object value) => new FilterDescriptor(name, FilterOperator.Contains, value);

		public static FilterDescriptor DoesNotContain(string name, object value) => new FilterDescriptor(name, FilterOperator.DoesNotContain, value);

		public static FilterDescriptor DoesNotMatch(string name, object value) => new FilterDescriptor(name, FilterOperator.DoesNotMatch, value);

		public static FilterDescriptor EndsWith(string name, object value) => new FilterDescriptor(name, FilterOperator.EndsWith, value);

		public static FilterDescriptor EqualTo(string name, object value) => new FilterDescriptor(name, FilterOperator.EqualTo, value);

		public static FilterDescriptor GreaterThan(string name, object value) => new FilterDescriptor(name, FilterOperator.GreaterThan, value);

		public static FilterDescriptor GreaterThanOrEqualTo(string name, object value) => new FilterDescriptor(name, FilterOperator.GreaterThanOrEqualTo, value);

		public static FilterDescriptor LessThan(string name, object value) => new FilterDescriptor(name, FilterOperator.LessThan, value);

		public static FilterDescriptor LessThanOrEqualTo(string name, object value) => new FilterDescriptor(name, FilterOperator.LessThanOrEqualTo, value);

		public static FilterDescriptor Matches(string name, object value) => new FilterDescriptor(name, FilterOperator.Matches, value);

		public static FilterDescriptor NotEqualTo(string name, object value) => new FilterDescriptor(name, FilterOperator.NotEqualTo, value);

		public static FilterDescriptor StartsWith(string name, object value) => new FilterDescriptor(name, FilterOperator.StartsWith, value);
	}
}
