/*
 * Turns filter requests into Helix ITSM qualification strings for one form. Each filter is looked
 * up by name on the form, dispatched by field type to a currency, numeric or string builder, and
 * the resulting clauses are joined with AND. Values are first converted to the field's type and
 * written with the invariant culture. A null value becomes a $NULL$ test that only EqualTo and
 * NotEqualTo accept. Conversion failures surface as ValidationException, and operators that a
 * field kind doesn't support raise ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using static EnsureThat.Ensure;

namespace Evmeto.BMC.Helix.Itsm.Internal
{
    public sealed class QueryBuilder
    {
        private readonly IHelixFormResource _formResource;
        /// <summary>
        /// Shared converter that ConvertTo uses for every field value, always with the invariant
        /// culture.
        /// </summary>
        private readonly FieldValueConverter _valueConverter = new FieldValueConverter();

        public QueryBuilder(IHelixFormResource formResource)
        {
            // The form resource supplies every field lookup, so each builder serves one form only.
            _formResource = Ensure.Any.IsNotNull(formResource, nameof(formResource));
        }

        /// <summary>
        ///     Builds BMC Helix ITSM query strings from filter requests.
        /// </summary>
        /// <param name="@field">The target Helix field.</param>
        /// <param name="@operator">The filter operator to apply.</param>
        /// <param name="value">The filter value.</param>
        /// <returns>A query string suitable for use in a filter API request.</returns>
        public static string BuildCurrencyQuery(HelixField @field, FilterOperator @operator, object value)
        {
            // A null value only supports EqualTo or NotEqualTo against $NULL$; any other operator
            // throws.
            if (value == null)
                return BuildNullQuery(@field.Id, @operator);

            // For convenience, allow the currency code to be omitted and compare on the value alone
            if (decimal.TryParse(value.ToString(), out var parsedAmount))
            {
                // The amount is written with the invariant culture, so 1234.5 appears as 1234.5
                // whatever separator the current culture uses.
                var amount = parsedAmount.ToString(CultureInfo.InvariantCulture);
                switch (@operator)
                {
                    case FilterOperator.EqualTo:
                        // Example: field 7 with value 100 and EqualTo gives '7.VALUE' = 100,
                        // matching the amount in any currency.
                        return $"'{@field.Id}.VALUE' = {amount}";
                    case FilterOperator.NotEqualTo:
                        return $"'{@field.Id}.VALUE' != {amount}";
                    case FilterOperator.LessThan:
                        return $"'{@field.Id}.VALUE' < {amount}";
                    case FilterOperator.LessThanOrEqualTo:
                        return $"'{@field.Id}.VALUE' <= {amount}";
                    case FilterOperator.GreaterThan:
                        return $"'{@field.Id}.VALUE' > {amount}";
                    case FilterOperator.GreaterThanOrEqualTo:
                        return $"'{@field.Id}.VALUE' >= {amount}";
                    default:
                        throw new ArgumentException($"The {@operator} operator is not valid for currency comparisons.");
                }
            }

            // Text that isn't a plain number goes to Money.Parse, and its currency code becomes
            // the sub-field: a currency of USD and amount 100 with GreaterThan on field 7 give
            // '7.USD' > 100.
            var parsedValue = Money.Parse(value.ToString());
            var parsedAmountText = parsedValue.Amount.ToString(CultureInfo.InvariantCulture);
            switch (@operator)
            {
                case FilterOperator.EqualTo:
                    return $"'{@field.Id}.{parsedValue.Currency}' = {parsedAmountText}";
                case FilterOperator.NotEqualTo:
                    return $"'{@field.Id}.{parsedValue.Currency}' != {parsedAmountText}";
                case FilterOperator.LessThan:
                    return $"'{@field.Id}.{parsedValue.Currency}' < {parsedAmountText}";
                case FilterOperator.LessThanOrEqualTo:
                    return $"'{@field.Id}.{parsedValue.Currency}' <= {parsedAmountText}";
                case FilterOperator.GreaterThan:
                    return $"'{@field.Id}.{parsedValue.Currency}' > {parsedAmountText}";
                case FilterOperator.GreaterThanOrEqualTo:
                    return $"'{@field.Id}.{parsedValue.Currency}' >= {parsedAmountText}";
                // Before and After, which the numeric builder accepts, are rejected here along
                // with the text operators.
                default:
                    throw new ArgumentException($"The {@operator} operator is not valid for currency comparisons.");
            }
        }

        /// <summary>
        /// Converts the value to the field's numeric type and formats it through IFormattable with
        /// the invariant culture, so a RealField value 1.5 stays 1.5 even where the current culture
        /// writes 1,5. A null value takes the $NULL$ path.
        /// </summary>
        public string BuildNumericQuery(HelixField @field, FilterOperator @operator, object value)
        {
            var convertedValue = (GetFilterValue(@field, value) as IFormattable)?.ToString(null, CultureInfo.InvariantCulture);
            if (convertedValue == null)
                return BuildNullQuery(@field.Id, @operator);

            switch (@operator)
            {
                // Example: IntegerField 7 with "42" and EqualTo converts to int 42 and gives '7' =
                // 42, unquoted.
                case FilterOperator.EqualTo:
                    return $"'{@field.Id}' = {convertedValue}";
                case FilterOperator.NotEqualTo:
                    return $"'{@field.Id}' != {convertedValue}";
                case FilterOperator.LessThan:
                // Before and After map to strict less-than and greater-than.
                case FilterOperator.Before:
                    return $"'{@field.Id}' < {convertedValue}";
                case FilterOperator.LessThanOrEqualTo:
                    return $"'{@field.Id}' <= {convertedValue}";
                case FilterOperator.GreaterThan:
                case FilterOperator.After:
                    return $"'{@field.Id}' > {convertedValue}";
                case FilterOperator.GreaterThanOrEqualTo:
                    return $"'{@field.Id}' >= {convertedValue}";
                default:
                    // Text operators such as Contains or Like are rejected for numeric fields.
                    throw new ArgumentException($"The {@operator} operator is not valid for numeric comparisons.");
            }
        }

        /// <summary>
        /// Parses the raw PowerShell filter objects into descriptors, then delegates to the
        /// descriptor overload.
        /// </summary>
        public string BuildQuery(IEnumerable<PSObject> filters)
        {
            Ensure.Any.IsNotNull(filters, nameof(filters));

            var parser = new FilterDescriptorParser();

            var filterDescriptors = parser.ParseFilters(filters);

            return BuildQuery(filterDescriptors);

        }

        public string BuildQuery(IEnumerable<FilterDescriptor> filters)
        {
            Ensure.Any.IsNotNull(filters, nameof(filters));

            // Clauses are combined with AND only: two filters give "clause1 AND clause2", one
            // filter gives its clause alone, and no filters give an empty string.
            return string.Join(" AND ", filters.Select(BuildQuery));
        }

        public string BuildQuery(FilterDescriptor filter)
        {
            // Looks up the field by name on the form; the field's runtime type, not the filter,
            // decides which builder runs.
            var field = GetField(filter.Name);

            switch (field)
            {
                case CurrencyField currencyField:
                    return BuildCurrencyQuery(field, filter.Operator, filter.Value);
                case RealField realField:
                case IntegerField integerField:
                case DecimalField decimalField:
                case BitmaskField bitmaskField:
                    return BuildNumericQuery(field, filter.Operator, filter.Value);
                // Every other field type, including date, time and enum fields, is compared as
                // quoted text after GetFilterValue formats it.
                default:
                    return BuildStringQuery(field, filter.Operator, filter.Value);
            }
        }

        /// <summary>
        /// Only equality tests can target $NULL$: field 7 with NotEqualTo gives '7' != $NULL$,
        /// while LessThan throws.
        /// </summary>
        private static string BuildNullQuery(int fieldId, FilterOperator @operator)
        {
            switch (@operator)
            {
                case FilterOperator.EqualTo:
                    return $"'{fieldId}' = $NULL$";
                case FilterOperator.NotEqualTo:
                    return $"'{fieldId}' != $NULL$";
                default:
                    throw new ArgumentException($"The {@operator} operator does not support $NULL queries.");
            }
        }

        private string BuildStringQuery(HelixField @field, FilterOperator @operator, object value)
        {
            var convertedValue = GetFilterValue(@field, value);
            // Double quotes inside the value are doubled so it can sit inside quotes, turning ab"c
            // into ab""c. A null converted value, or one whose ToString returns null, takes the
            // $NULL$ path.
            var filterValue = convertedValue?.ToString()?.Replace("\"", "\"\"");
            if (filterValue == null)
                return BuildNullQuery(@field.Id, @operator);

            switch (@operator)
            {
                case FilterOperator.EqualTo:
                    // Example: CharacterField 8 with hello and EqualTo gives '8' = "hello".
                    return $"'{field.Id}' = \"{filterValue}\"";
                case FilterOperator.NotEqualTo:
                    return $"'{field.Id}' != \"{filterValue}\"";
                case FilterOperator.Contains:
                    // Contains, StartsWith and EndsWith escape wildcards in the value so it
                    // matches literally; Like and NotLike pass the value through so
                    // callers' % and _ keep their meaning.
                    return $"'{field.Id}' LIKE \"%{filterValue.EscapeRemedyWildcards()}%\"";
                case FilterOperator.DoesNotContain:
                    return $"NOT '{field.Id}' LIKE \"%{filterValue.EscapeRemedyWildcards()}%\"";
                case FilterOperator.StartsWith:
                    return $"'{field.Id}' LIKE \"{filterValue.EscapeRemedyWildcards()}%\"";
                case FilterOperator.EndsWith:
                    return $"'{field.Id}' LIKE \"%{filterValue.EscapeRemedyWildcards()}\"";
                // Example: Like with a%b on field 8 gives '8' LIKE "a%b", with the value left
                // unchanged.
                case FilterOperator.Like:
                    return $"'{field.Id}' LIKE \"{filterValue}\"";
                case FilterOperator.NotLike:
                    return $"NOT '{field.Id}' LIKE \"{filterValue}\"";
                // Ordering operators compare the quoted text, which for dates and times is the
                // formatted string produced by GetFilterValue.
                case FilterOperator.LessThan:
                case FilterOperator.Before:
                    return $"'{field.Id}' < \"{filterValue}\"";
                case FilterOperator.LessThanOrEqualTo:
                    return $"'{field.Id}' <= \"{filterValue}\"";
                case FilterOperator.GreaterThan:
                case FilterOperator.After:
                    return $"'{field.Id}' > \"{filterValue}\"";
                case FilterOperator.GreaterThanOrEqualTo:
                    return $"'{field.Id}' >= \"{filterValue}\"";
                default:
                    throw new ArgumentException("Unsupported filter operation requested.");
            }
        }

        /// <summary>
        ///     Converts a Helix field value.
        /// </summary>
        /// <typeparam name="T">The expected value type.</typeparam>
        /// <param name="value">The input value.</param>
        /// <returns>A value of type T.</returns>
        private T ConvertTo<T>(object value)
        {
            return _valueConverter.Convert<T>(value, CultureInfo.InvariantCulture);
        }

        private HelixField GetField(string fieldName)
        {
            return _formResource.GetField(fieldName);
        }

        private object GetFilterValue(HelixField field, object value)
        {
            // Null passes through untouched so callers can build a $NULL$ test.
            if (value == null)
                return null;

            object convertedValue;

            // Any exception inside this block is rethrown below as a ValidationException naming
            // the value and field. This includes the FieldNotSupportedException thrown for an
            // unhandled field type.
            try
            {
                switch (field)
                {
                    case IntegerField _:
                        convertedValue = ConvertTo<int>(value);
                        break;
                    case CharacterField _:
                    case DiaryField _:
                    case EnumField _:
                        convertedValue = ConvertTo<string>(value);
                        break;
                    case RealField _:
                        convertedValue = ConvertTo<double>(value);
                        break;
                    case DecimalField _:
                        convertedValue = ConvertTo<decimal>(value);
                        break;
                    case BytesField _:
                        convertedValue = ConvertTo<byte[]>(value);
                        break;
                    case BitmaskField _:
                        convertedValue = ConvertTo<uint>(value);
                        break;
                    case DateField _:
                        // Date fields keep only the calendar day, written as yyyy-MM-dd in the
                        // invariant culture.
                        convertedValue = ConvertTo<DateTime>(value).TrimMilliseconds().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        break;
                    case TimeField _:
                        // DateTime values should always be in UTC format
                        var dateTimeOffsetValue = ConvertTo<DateTimeOffset>(value).TrimMilliseconds();
                        dateTimeOffsetValue = dateTimeOffsetValue.ToUniversalTime();
                        // The "o" round-trip format writes an ISO 8601 timestamp whose offset,
                        // after ToUniversalTime, is +00:00.
                        convertedValue = dateTimeOffsetValue.ToString("o");
                        break;
                    case CurrencyField _:
                        convertedValue = ConvertTo<Money>(value);
                        break;
                    case TimeOfDayField _:
                        // The "c" constant format gives text such as 01:30:00 for ninety minutes.
                        convertedValue = ConvertTo<TimeSpan>(value).ToString("c");
                        break;
                    default:
                        throw new FieldNotSupportedException("The field " + field.Name + " is not supported");
                }
            }
            catch (Exception ex)
            {
                // The original exception's message is copied into the text; the exception itself
                // is not attached as InnerException.
                throw new ValidationException($"The value '{value}' is not a valid input for the '{field}' field. {ex.Message}");
            }

            return convertedValue;
        }
    }
}
