/*
 * Turns filter criteria into one query string for a Helix form, using the form schema given to the
 * constructor. BuildQuery on a collection runs the single-criterion overload on each filter and
 * joins the results with AND. For each criterion the field is looked up by name, then an empty or
 * $NULL$ value yields a null test, currency fields take the currency path, four numeric field
 * types take the unquoted numeric path, and all other fields take the quoted string path. The
 * numeric and string paths convert the raw value through GetFilterValue, which turns conversion
 * failures into ValidationException.
 */
using System;
using System.Linq;
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Relation = Microsoft.SystemCenter.Orchestrator.Integration.Relation;

namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    /// <summary>
    /// Translates generic query filter conditions to BMC Helix ITSM-compliant filters and queries.
    /// </summary>
    public sealed class QueryBuilder
    {
        /// <summary>
        /// Set once in the constructor and read by GetField for every criterion, so one builder
        /// always queries against one form.
        /// </summary>
        private readonly IHelixFormResource _schema;

        /// <summary>
        /// Creates a new filter builder using the specified schema.
        /// </summary>
        /// <param name="fieldschema">The schema for the selected service request form.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="fieldschema"/> is <see langword="null"/>.
        /// </exception>
        public QueryBuilder(IHelixFormResource fieldschema)
        {
            // Ensure.That(...).IsNotNull() returns the checked value, so the null check and the
            // assignment happen in one statement.
            _schema = Ensure.That(fieldschema, nameof(fieldschema)).IsNotNull();
        }

        /// <summary>
        /// Generates a Helix query from the Runbook filter criteria.
        /// </summary>
        /// <param name="filters">The query predicates.</param>
        /// <returns>A Helix-formatted query string for use in the $query$ parameter in a GET request.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="filters"/> is <see langword="null"/>.
        /// </exception>
        public string BuildQuery(IFilterCollection filters)
        {
            Ensure.That(filters, nameof(filters)).IsNotNull();

            // The method group resolves to the IFilterCriteria overload, so criteria are only ever
            // combined with AND. For example two criteria can give '7' = "New" AND '8' > 5, and an
            // empty collection gives an empty string.
            return string.Join(" AND ", filters.Select(BuildQuery));
        }

        /// <summary>
        /// Generates a Helix query predicate from a Runbook filter criterion.
        /// </summary>
        /// <param name="filter">The criteria from which to build the query predicate.</param>
        /// <returns>A Helix-formatted query string.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="filter"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The filter has an unsupported <see cref="IFilterCriteria.Relation"/>.
        /// </exception>
        /// <exception cref="ValidationException">
        /// The value specified in the <paramref name="filter"/>
        /// <see cref="IFilterCriteria.Value"/> is invalid for the field type.
        /// </exception>
        public string BuildQuery(IFilterCriteria filter)
        {
            Ensure.That(filter, nameof(filter)).IsNotNull();

            HelixField field = GetField(filter.Name);

            string filterValueString = filter.Value.AsString();

            // This test runs before any type dispatch, so an empty value never reaches a numeric
            // or date conversion. The $NULL$ match is ordinal, so "$null$" is treated as ordinary
            // text.
            if (string.IsNullOrEmpty(filterValueString) || filterValueString.Equals("$NULL$", StringComparison.Ordinal))
            {
                // Null predicates quote the field's Name, while every other predicate below quotes
                // its Id.
                return BuildNullQuery(field.Name, filter.Relation);
            }

            // Currency is tested before the numeric types so that currency values get their own
            // column suffix instead of a bare comparison.
            if (field is CurrencyField)
            {
                return BuildCurrencyQuery(field, filter.Relation, filter.Value);
            }

            // Only these four field types produce unquoted values; date, time, character and every
            // other type fall through to the quoted string form.
            if (field is RealField || field is IntegerField || field is DecimalField || field is BitmaskField)
            {
                return BuildNumericQuery(field, filter.Relation, filter.Value);
            }

            return BuildStringQuery(field, filter.Relation, filter.Value);
        }

        private static string BuildCurrencyQuery(HelixField field, Relation relation, IRuntimeValue value)
        {
            // TryParse here uses the current thread culture, while the output uses the invariant
            // culture. For example 12.50 becomes '7.VALUE' = 12.50, because a decimal keeps its
            // trailing zeros.
            if (decimal.TryParse(value.AsString(), out decimal amount))
            {
                string queryValue = amount.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // In Dev Studio, these are "Value Only" fields.

                switch (relation)
                {
                    case Relation.IsEqualTo:
                        return $"'{field.Id}.VALUE' = {queryValue}";
                    case Relation.IsNotEqualTo:
                        return $"'{field.Id}.VALUE' != {queryValue}";
                    case Relation.IsLessThan:
                        return $"'{field.Id}.VALUE' < {queryValue}";
                    case Relation.IsLessThanOrEqualTo:
                        return $"'{field.Id}.VALUE' <= {queryValue}";
                    case Relation.IsGreaterThan:
                        return $"'{field.Id}.VALUE' > {queryValue}";
                    case Relation.IsGreaterThanOrEqualTo:
                        return $"'{field.Id}.VALUE' >= {queryValue}";
                    default:
                        throw new ArgumentException($"The {relation} operator is not valid for currency comparisons.");
                }
            }

            // A value that is not a bare number goes to Money.Parse, and any exception it throws
            // reaches the caller unwrapped, since no catch surrounds this call.
            var query = Money.Parse(value.AsString());
            string queryAmount = query.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture);

            // In Dev Studio, these are "Multi-Currency" fields.
            // Use the currency code to specify which currency to query in the query.

            switch (relation)
            {
                case Relation.IsEqualTo:
                    // The currency code from the parsed value becomes the column suffix, giving a
                    // predicate such as '7.{Currency}' = {amount}.
                    return $"'{field.Id}.{query.Currency}' = {queryAmount}";
                case Relation.IsNotEqualTo:
                    return $"'{field.Id}.{query.Currency}' != {queryAmount}";
                case Relation.IsLessThan:
                    return $"'{field.Id}.{query.Currency}' < {queryAmount}";
                case Relation.IsLessThanOrEqualTo:
                    return $"'{field.Id}.{query.Currency}' <= {queryAmount}";
                case Relation.IsGreaterThan:
                    return $"'{field.Id}.{query.Currency}' > {queryAmount}";
                case Relation.IsGreaterThanOrEqualTo:
                    return $"'{field.Id}.{query.Currency}' >= {queryAmount}";
                default:
                    throw new ArgumentException($"The {relation} operator is not valid for currency comparisons.");
            }
        }

        private static string BuildNullQuery(string name, Relation relation)
        {
            // Only equality and inequality are accepted for null tests; every other relation
            // throws ArgumentException.
            switch (relation)
            {
                case Relation.IsEqualTo:
                    return "'" + name + "' = $NULL$";
                case Relation.IsNotEqualTo:
                    return "'" + name + "' != $NULL$";
                default:
                    throw new ArgumentException($"The {relation} operator does not support $NULL queries.");
            }
        }

        private string BuildNumericQuery(HelixField field, Relation relation, IRuntimeValue value)
        {
            // Convert.ToString with the invariant culture keeps a period as the decimal separator,
            // so a double 2.5 is written as 2.5 and never as 2,5.
            string queryValue = Convert.ToString(GetFilterValue(field, value), System.Globalization.CultureInfo.InvariantCulture);

            switch (relation)
            {
                case Relation.IsEqualTo:
                    return $"'{field.Id}' = {queryValue}";
                case Relation.IsNotEqualTo:
                    return $"'{field.Id}' != {queryValue}";
                case Relation.IsLessThan:
                // IsBefore shares the less-than operator and IsAfter shares greater-than, so
                // date-style relations also work on numeric fields.
                case Relation.IsBefore:
                    return $"'{field.Id}' < {queryValue}";
                case Relation.IsLessThanOrEqualTo:
                    return $"'{field.Id}' <= {queryValue}";
                case Relation.IsGreaterThan:
                case Relation.IsAfter:
                    return $"'{field.Id}' > {queryValue}";
                case Relation.IsGreaterThanOrEqualTo:
                    return $"'{field.Id}' >= {queryValue}";
                default:
                    throw new ArgumentException($"The {relation} operator is not valid for numeric comparisons.");
            }
        }

        private string BuildStringQuery(HelixField field, Relation relation, IRuntimeValue value)
        {
            // Embedded double quotes are doubled so that the value stays inside one quoted
            // literal. For example He said "hi" becomes He said ""hi"".
            string queryValue = GetFilterValue(field, value).ToString().Replace("\"", "\"\"");

            switch (relation)
            {
                case Relation.IsEqualTo:
                    return $"'{field.Id}' = \"{queryValue}\"";
                case Relation.IsNotEqualTo:
                    return $"'{field.Id}' != \"{queryValue}\"";
                case Relation.Contains:
                    // Contains, DoesNotContain, StartsWith and EndsWith pass the text through
                    // EscapeRemedyWildcards before adding their own % signs, whereas the two
                    // pattern relations below insert the quote-doubled text unchanged.
                    return $"'{field.Id}' LIKE \"%{queryValue.EscapeRemedyWildcards()}%\"";
                case Relation.DoesNotContain:
                    // The NOT keyword goes before the field reference, negating the whole LIKE
                    // test.
                    return $"NOT '{field.Id}' LIKE \"%{queryValue.EscapeRemedyWildcards()}%\"";
                case Relation.StartsWith:
                    return $"'{field.Id}' LIKE \"{queryValue.EscapeRemedyWildcards()}%\"";
                case Relation.EndsWith:
                    return $"'{field.Id}' LIKE \"%{queryValue.EscapeRemedyWildcards()}\"";
                case Relation.MatchesPattern:
                    return $"'{field.Id}' LIKE \"{queryValue}\"";
                case Relation.DoesNotMatchPattern:
                    return $"NOT '{field.Id}' LIKE \"{queryValue}\"";
                case Relation.IsLessThan:
                case Relation.IsBefore:
                    return $"'{field.Id}' < \"{queryValue}\"";
                case Relation.IsLessThanOrEqualTo:
                    return $"'{field.Id}' <= \"{queryValue}\"";
                case Relation.IsGreaterThan:
                case Relation.IsAfter:
                    return $"'{field.Id}' > \"{queryValue}\"";
                case Relation.IsGreaterThanOrEqualTo:
                    return $"'{field.Id}' >= \"{queryValue}\"";
                default:
                    throw new ArgumentException("Unsupported filter operation requested.");
            }
        }

        private HelixField GetField(string fieldName)
        {
            // This is a direct pass-through, so the result for an unknown field name depends
            // entirely on the schema implementation.
            return _schema.GetField(fieldName);
        }

        private object GetFilterValue(HelixField field, IRuntimeValue value)
        {
            // $NULL$ queries occur when the activity input is empty. 
            // Checking for empty values should happen before string formatting

            try
            {
                // Each field type maps to the CLR type its query needs: int for integer fields,
                // double for real, decimal for decimal, uint for bitmask, and strings for
                // character, diary, enum, date, time and time-of-day fields.
                switch (field)
                {
                    case IntegerField _:
                        return value.AsInt32();
                    case CharacterField _:
                    case DiaryField _:
                    case EnumField _:
                        return value.AsString();
                    case RealField _:
                        return value.AsDouble();
                    case DecimalField _:
                        return value.AsDecimal();
                    case BitmaskField _:
                        return value.AsUInt32();
                    case DateField _:
                        DateTime dateVal = value.AsDate();
                        // AsDate drops any time part, so only the calendar day, formatted
                        // invariantly as yyyy-MM-dd, reaches the query.
                        return dateVal.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    case TimeField _:
                        // Milliseconds are trimmed before conversion to UTC, so the round-trip "o"
                        // format ends in .0000000Z for a UTC value.
                        DateTime datetimeVal = value.AsDateTime().TrimMilliseconds();
                        datetimeVal = datetimeVal.ToUniversalTime();
                        return datetimeVal.ToString("o");
                    case TimeOfDayField _:
                        TimeSpan timeSpan = value.AsTimeSpan();
                        // AsTimeSpan rejects values outside 00:00:00 to 23:59:59, and this format
                        // pads each part to two digits, so an input of 9:05 becomes 09:05:00.
                        return timeSpan.ToString(@"hh\:mm\:ss");
                    default:
                        throw new FieldNotSupportedException($"The field {field.Id} is not supported");
                }
            }
            catch (SystemException ex)
            {
                // Any SystemException raised during conversion becomes a ValidationException whose
                // text names the value and field and appends the original message.
                throw new ValidationException($"The value '{value}' is not a valid input for the '{field}' field. {ex.Message}");
            }
        }
    }
}
