using System;
using System.Globalization;
using EnsureThat;

namespace Evmeto.IntegrationPack.RunbookManagement.Service
{
    /// <summary>
    /// OData filter.
    /// </summary>
    public class Filter
    {
        /// <summary>
        /// The designer's filter relation sets, by the kind of value filtered.
        /// </summary>
        public static class Relation
        {
            public const Microsoft.SystemCenter.Orchestrator.Integration.Relation Guid = Data.ActivityDataBase.IdFilterRelations;
            public const Microsoft.SystemCenter.Orchestrator.Integration.Relation Text = Data.ActivityDataBase.StringFilterRelations;
            public const Microsoft.SystemCenter.Orchestrator.Integration.Relation DateTime = Data.ActivityDataBase.DateTimeFilterRelations;
        }

        /// <summary>
        /// Valid operator values.
        /// </summary>
        public enum Operator
        {
            /// <summary>
            /// The default operator for the filter function or filter property.
            /// </summary>
            Default = 0x1,

            /// <summary>
            /// Equals
            /// </summary>
            Eq = 0x2,

            /// <summary>
            /// Not equals
            /// </summary>
            Ne = 0x4,

            /// <summary>
            /// Less than
            /// </summary>
            Lt = 0x8,

            /// <summary>
            /// Less than or equal to
            /// </summary>
            Le = 0x10,

            /// <summary>
            /// Greater than
            /// </summary>
            Gt = 0x20,

            /// <summary>
            /// Greater than or equal to
            /// </summary>
            Ge = 0x40,

            /// <summary>
            /// Before
            /// </summary>
            Before = 0x80,

            /// <summary>
            /// After
            /// </summary>
            After = 0x100,

            /// <summary>
            /// Matches pattern
            /// </summary>
            MatchesPattern = 0x200,

            /// <summary>
            /// Does not match pattern
            /// </summary>
            DoesNotMatchPattern = 0x400,

            /// <summary>
            /// Starts with
            /// </summary>
            StartsWith = 0x800,

            /// <summary>
            /// Ends with
            /// </summary>
            EndsWith = 0x1000,

            /// <summary>
            /// Contains
            /// </summary>
            Contains = 0x2000,

            /// <summary>
            /// Does not contain
            /// </summary>
            DoesNotContain = 0x4000,
        }

        /// <summary>
        /// Valid filter value types.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// A guid.
            /// </summary>
            Guid = 0x0,

            /// <summary>
            /// A string.
            /// </summary>
            String = 0x1,

            /// <summary>
            /// A Boolean.
            /// </summary>
            Bool = 0x2,

            /// <summary>
            /// An integer.
            /// </summary>
            Int = 0x3,

            /// <summary>
            /// A long integer.
            /// </summary>
            Long = 0x4,

            /// <summary>
            /// A double.
            /// </summary>
            Double = 0x5,

            /// <summary>
            /// A date/time.
            /// </summary>
            DateTime = 0x6
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Filter"/> class.
        /// </summary>
        /// <param name="name">The name of the property or function.</param>
        /// <param name="op">The filter operator.</param>
        /// <param name="valueType">The value type.</param>
        /// <param name="value">The value.</param>
        public Filter(string name, Operator op, Type valueType, object value)
        {
            Name = name;
            Op = op;
            ValueType = valueType;
            Value = value;
        }

        /// <summary>
        /// Gets or sets the property or function name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the filter operator.
        /// </summary>
        public Operator Op { get; set; }

        /// <summary>
        /// Gets or sets the value type.
        /// </summary>
        public Type ValueType { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Performs an implicit conversion from <see cref="Filter"/> to <see cref="string"/>.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator string(Filter filter)
        {
            return filter.ToString();
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Pattern-match operators route to the function form so that they reach the explicit
            // rejection there rather than being sent as binary operators.
            if (Op == Operator.Contains ||
                Op == Operator.DoesNotContain ||
                Op == Operator.StartsWith ||
                Op == Operator.EndsWith ||
                Op == Operator.MatchesPattern ||
                Op == Operator.DoesNotMatchPattern)
            {
                return FormatFunctionFilter();
            }

            return FormatBinaryFilter();
        }

        private string FormatBinaryFilter()
        {
            // Produces "Name op value", e.g. "JobId eq 1b4e28ba-2fa1-11d2-883f-0016d3cca427".
            // The operator text is the lowercased enum name, e.g. "eq".
            return Name + " " + FormatBinaryOperator() + " " + FormatValue();
        }

        private string FormatBinaryOperator()
        {
            switch (Op)
            {
                // Before and After have no operator of their own in the query text and are sent as
                // Lt and Gt, so a date filter "before X" excludes X itself.
                case Operator.Before:
                    return Operator.Lt.ToString().ToLowerInvariant();
                case Operator.After:
                    return Operator.Gt.ToString().ToLowerInvariant();
                case Operator.Default:
                    return Operator.Eq.ToString().ToLowerInvariant();
            }

            // Default is sent as "eq"; the other operators are emitted as the lowercased enum name.
            return Op.ToString().ToLowerInvariant();
        }

        private string FormatFunctionFilter()
        {
            // Produces "func(Name,value)", e.g. "StartsWith(Name,'Ops')", with no space after the
            // comma.
            return FormatFunctionOperator() + "(" + Name + "," + FormatValue() + ")";
        }

        private string FormatFunctionOperator()
        {
            switch (Op)
            {
                    // Both pattern operators always throw here, so any filter using them fails
                    // when it is turned into a string, which happens only when the request is
                    // built.
                    case Operator.MatchesPattern:
                    case Operator.DoesNotMatchPattern:
                        throw new OrchestratorServiceException($"Operator {Op} is not supported.");

                    case Operator.DoesNotContain:
                        // Negation wraps the Contains function, giving "not Contains(Name,'x')".
                        return string.Format("not {0}", Operator.Contains);
            }

            return Op.ToString();
        }

        /// <summary>
        /// Every value type except String is checked for null first, so a null value raises an
        /// Ensure.That error instead of a formatted literal.
        /// </summary>
        private string FormatValue()
        {
            switch (ValueType)
            {
                case Type.String:
                    return FormatStringValue();

                case Type.Guid:
                    return FormatGuidValue();

                case Type.Bool:
                    return FormatBoolValue();

                case Type.Int:
                    return FormatIntValue();

                case Type.Long:
                    return FormatLongValue();

                case Type.Double:
                    return FormatDoubleValue();

                case Type.DateTime:
                    return FormatDateTimeValue();

                default:
                    throw new OrchestratorServiceException($"The filter value type {ValueType} is not supported.");
            }
        }

        /// <summary>
        /// A null Value becomes an empty string through Convert.ToString, so it is sent as ''. For
        /// example, O'Brien is sent as 'O''Brien'.
        /// </summary>
        private string FormatStringValue()
        {
            // Single quotes inside an OData string literal are escaped by doubling them.
            return string.Format("'{0}'", Convert.ToString(Value, CultureInfo.CurrentCulture).Replace("'", "''"));
        }

        /// <summary>
        /// Accepts either a Guid or a parseable string and always emits the hyphenated "D" form,
        /// without quotes.
        /// </summary>
        private string FormatGuidValue()
        {
            Ensure.That(Value).IsNotNull();

            switch (Value)
            {
                case Guid guid:
                    return guid.ToString("D");

                case string guidString when Guid.TryParse(guidString, out Guid parsed):
                    return parsed.ToString("D");

                default:
                    throw new OrchestratorServiceException($"Invalid GUID value {Value}.");
            }
        }

        /// <summary>
        /// bool.ToString gives "True" or "False", so it is lowered to the "true" or "false"
        /// literal.
        /// </summary>
        private string FormatBoolValue()
        {
            Ensure.That(Value).IsNotNull();

            switch (Value)
            {
                case bool boolValue:
                    return boolValue.ToString().ToLower();

                case string boolString when bool.TryParse(boolString, out bool parsed):
                    return parsed.ToString().ToLower();

                default:
                    throw new OrchestratorServiceException($"Invalid bool value {Value}.");
            }
        }

        /// <summary>
        /// Only a boxed int or a string is accepted. A long, short or other numeric type falls to
        /// the error even when its value fits.
        /// </summary>
        private string FormatIntValue()
        {
            Ensure.That(Value).IsNotNull();

            switch (Value)
            {
                case int intValue:
                    return intValue.ToString();

                case string intString when int.TryParse(intString, out int parsed):
                    return parsed.ToString();

                default:
                    throw new OrchestratorServiceException($"Invalid integer value {Value}.");
            }
        }

        /// <summary>
        /// Only a boxed long or a string is accepted. A boxed int is not widened and is rejected.
        /// </summary>
        private string FormatLongValue()
        {
            Ensure.That(Value).IsNotNull();

            switch (Value)
            {
                case long longValue:
                    return longValue.ToString();

                case string longString when long.TryParse(longString, out long parsed):
                    return parsed.ToString();

                default:
                    throw new OrchestratorServiceException($"Invalid integer value {Value}.");
            }
        }

        /// <summary>
        /// Output uses the invariant culture so the decimal separator is always ".". String input,
        /// however, is parsed with the current culture.
        /// </summary>
        private string FormatDoubleValue()
        {
            Ensure.That(Value).IsNotNull();

            switch (Value)
            {
                case double dblValue:
                    return dblValue.ToString(CultureInfo.InvariantCulture);

                case string dblString when double.TryParse(dblString, out double parsed):
                    return parsed.ToString(CultureInfo.InvariantCulture);

                default:
                    throw new OrchestratorServiceException($"Invalid double value {Value}.");
            }
        }

        /// <summary>
        /// String input is parsed with the current culture's date rules.
        /// </summary>
        private string FormatDateTimeValue()
        {
            Ensure.That(Value).IsNotNull();

            DateTime dateTimeValue;
            switch (Value)
            {
                case DateTime dateTime:
                    dateTimeValue = dateTime;
                    break;

                case string dateString when DateTime.TryParse(dateString, out DateTime parsed):
                    dateTimeValue = parsed;
                    break;

                default:
                    throw new OrchestratorServiceException($"Invalid double value {Value}.");
            }

            // The time is first shifted to UTC and labelled Utc, so "K" writes "Z" next to UTC
            // clock digits. For example, 10:00 local at +02:00 is sent as "…T08:00:00.000Z".
            dateTimeValue = DateTime.SpecifyKind(dateTimeValue.ToUniversalTime(), DateTimeKind.Utc);
            return dateTimeValue.ToString("yyyy-MM-ddTHH:mm:ss.fffK", CultureInfo.InvariantCulture);
        }
    }
}
