/*
 * Holds one immutable search condition made of a field name, a FilterOperator and an optional
 * value. Callers build it through the typed constructors or the static factories. It can also be
 * parsed from a loosely typed object by the dynamic constructor. That constructor accepts a
 * PSObject with id, op or operator, and value properties, or any object exposing Id, Value and
 * Operator members. ToString joins the three parts for display.
 */
using EnsureThat;
using Evmeto.IntegrationModule.Common;
using System;
using System.Management.Automation;

namespace Evmeto.ServiceDeskPlus.Core
{
    public sealed class SearchCriteria
    {
        public SearchCriteria(string fieldName, FilterOperator @operator, object value)
        {
            // A null or empty field name is rejected. The value may be null.
            FieldName = Ensure.String.IsNotNullOrEmpty(fieldName, nameof(fieldName));
            Operator = @operator;
            Value = value;
        }

        /// <summary>
        /// Used for operators that take no operand, such as IsEmpty, so Value stays null.
        /// </summary>
        public SearchCriteria(string fieldName, FilterOperator @operator)
        {
            FieldName = Ensure.String.IsNotNullOrEmpty(fieldName, nameof(fieldName));
            Operator = @operator;
            Value = null;
        }

        /// <summary>
        /// Attempt to parse search critierion from a generic object
        /// </summary>
        public SearchCriteria(dynamic source)
        {
            try
            {
                // A filter from the designer is a PSObject whose note properties are id, op and value.
                if (source is PSObject filter)
                {
                    // The PSObject is recast as an anonymous object so the member access below
                    // serves both input shapes. "op" wins over "operator" when both exist. Missing
                    // properties become null. The operator is turned into text so that both an
                    // enum value and a string can be parsed.
                    source = new { Id = filter.Properties["id"]?.Value, Value = filter.Properties["value"]?.Value,
                                   Operator = (filter.Properties["op"] ?? filter.Properties["operator"])?.Value?.ToString() };
                }

                // These lines are bound at runtime. A source lacking Id or Value, or an id that is
                // not a string, makes the binder throw, and the catch below reports that as an
                // ArgumentException. A null id passes through as a null FieldName.
                FieldName = source.Id;
                Value = source.Value;

                var operatorValue = source.Operator;

                // The names are matched case-sensitively, so "EqualTo" parses to
                // FilterOperator.EqualTo, while "equalto" or a null operator reaches the throw
                // below. For a non-PSObject source whose Operator is not a string, the runtime
                // binder fails instead.
                if (Enum.TryParse(operatorValue, out FilterOperator @operator))
                {
                    Operator = @operator;
                }
                else
                {
                    // This exception is not a RuntimeBinderException, so it passes through the
                    // catch unchanged.
                    throw new ArgumentException($"The value '{operatorValue}' is not a valid operator");
                }
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
            {
                // The binder exception is replaced and not kept as an inner exception.
                throw new ArgumentException("Failed to parse search criteria for input object.");
            }
        }

        /// <summary>
        /// The named factories wrap the constructors one per operator. The text operators take
        /// string values, and Before and After take DateTimeOffset, so the operand type is checked
        /// at compile time.
        /// </summary>
        public static SearchCriteria EqualTo(string fieldName, object value)
        {
            return new SearchCriteria(fieldName, FilterOperator.EqualTo, value);
        }

        public static SearchCriteria NotEqualTo(string fieldName, object value)
        {
            return new SearchCriteria(fieldName, FilterOperator.NotEqualTo, value);
        }

        public static SearchCriteria LessThan(string fieldName, object value)
        {
            return new SearchCriteria(fieldName, FilterOperator.LessThan, value);
        }

        public static SearchCriteria GreaterThan(string fieldName, object value)
        {
            return new SearchCriteria(fieldName, FilterOperator.GreaterThan, value);
        }

        public static SearchCriteria LessThanOrEqual(string fieldName, object value)
        {
            return new SearchCriteria(fieldName, FilterOperator.LessThanOrEqualTo, value);
        }

        public static SearchCriteria GreaterThanOrEqual(string fieldName, object value)
        {
            return new SearchCriteria(fieldName, FilterOperator.GreaterThanOrEqualTo, value);
        }

        public static SearchCriteria StartsWith(string fieldName, string value)
        {
            return new SearchCriteria(fieldName, FilterOperator.StartsWith, value);
        }

        public static SearchCriteria EndsWith(string fieldName, string value)
        {
            return new SearchCriteria(fieldName, FilterOperator.EndsWith, value);
        }

        public static SearchCriteria Contains(string fieldName, string value)
        {
            return new SearchCriteria(fieldName, FilterOperator.Contains, value);
        }

        public static SearchCriteria DoesNotContain(string fieldName, string value)
        {
            return new SearchCriteria(fieldName, FilterOperator.DoesNotContain, value);
        }

        /// <summary>
        /// IsEmpty and IsNotEmpty use the value-less constructor.
        /// </summary>
        public static SearchCriteria IsEmpty(string fieldName)
        {
            return new SearchCriteria(fieldName, FilterOperator.IsEmpty);
        }

        public static SearchCriteria IsNotEmpty(string fieldName)
        {
            return new SearchCriteria(fieldName, FilterOperator.IsNotEmpty);
        }

        public static SearchCriteria Before(string fieldName, DateTimeOffset value)
        {
            return new SearchCriteria(fieldName, FilterOperator.Before, value);
        }

        public static SearchCriteria After(string fieldName, DateTimeOffset value)
        {
            return new SearchCriteria(fieldName, FilterOperator.After, value);
        }

        public string FieldName { get; }

        public FilterOperator Operator { get; }

        public object Value { get; }

        /// <inheritdoc />
        public override string ToString()
        {
            // For example, EqualTo("Status", "Open") prints "Status EqualTo Open". A null value
            // prints as nothing, leaving a trailing space.
            return $"{FieldName} {Operator} {Value}";
        }
    }
}
