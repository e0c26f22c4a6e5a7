using System;
using System.Globalization;

namespace Evmeto.IntegrationLibrary.DalnoVik.Data
{
    /// <summary>
    /// Builds one server search clause for a configured filter field. ToString gives the text that
    /// GetParams.Search joins with the other filters.
    /// </summary>
    public class Filter
    {
        private readonly FilterInfo _filterInfo;

        public Filter(Service.UserFormatConfig userFormatConfig, FilterInfo filterInfo)
        {
            UserFormatConfig = userFormatConfig;
            _filterInfo = filterInfo;
        }

        protected Service.UserFormatConfig UserFormatConfig { get; set; }

        public Operator Op { get; set; }

        public object Value { get; set; }

        public override string ToString()
        {
            // The result is the field's full name, the operator token, then the formatted value.
            // For a string field "name" with Contains and value "ab" this gives name~"*ab*".
            return FormatFilterExpression(_filterInfo, EvSearchOp(_filterInfo), EvFilterValue);
        }

        private static string FormatFilterExpression(FilterInfo filter, string evSearchOp, object evFilterValue)
        {
            return string.Format("{0}{1}{2}", filter.FullName, evSearchOp, evFilterValue);
        }

        /// <summary>
        /// Date and DateTime filters always use ":" because the comparison is carried by the
        /// interval that EvFilterValue builds, so "!" and "!~" are never sent for them.
        /// </summary>
        private string EvSearchOp(FilterInfo filter)
        {
            if (filter.Type == "DateTime" || filter.Type == "Date") return ":";
            // This check comes before the wildcard test so that the negated token wins for string
            // fields.
            if (Op == Operator.DoesNotContain) return "!~";
            if (Op == Operator.NotEq) return "!";
            return IsWildcardFilter(filter, Op) ? "~" : ":";
        }

        /// <summary>
        /// Virtual so a subclass can supply another value format. The base version gives an
        /// interval for date types, a wildcard pattern for string wildcard operators, and a quoted
        /// value otherwise.
        /// </summary>
        protected virtual object EvFilterValue
        {
            get
            {
                switch (_filterInfo.Type)
                {
                    case "Date":
                        return IntervalForDateFieldFilterByDate(Value);
                    case "DateTime":
                        if (_filterInfo.FilterType == FilterInfo.FilterTypeEnum.Server)
                            return IntervalForDateTimeFieldFilterByDate(Value);
                        if (_filterInfo.FilterType == FilterInfo.FilterTypeEnum.Both)
                            return IntervalForDateTimeFieldFilterByDateTime(Value);
                        // A DateTime filter with any other FilterType falls through to the quoted
                        // default value.
                        break;
                    case "string":
                        // Value must not be null here, because ToString is called on it.
                        if (IsWildcard(Op))
                            return FormatWildcardValue(Value.ToString(), Op);
                        break;
                }

                return FormatDefaultValue(Value);
            }
        }

        private static bool IsWildcard(Operator op)
        {
            return op == Operator.Contains || op == Operator.DoesNotContain || op == Operator.StartsWith ||
                   op == Operator.EndsWith;
        }

        public static bool IsWildcardFilter(FilterInfo filter, Operator op)
        {
            return filter.Type == "string" && IsWildcard(op);
        }

        private static string FormatDefaultValue(object value)
        {
            return FilterValueFormatter.FormatDefaultValue(value);
        }

        private static string FormatWildcardValue(string value, Operator op)
        {
            return FilterValueFormatter.FormatWildcardValue(value, op);
        }

        /// <summary>
        /// Value must be a string in UserFormatConfig.DateTimeFormat, or ParseExact throws
        /// FormatException. Only the day part is kept, so the time of day is dropped. Gt gives the
        /// same interval as Gte here.
        /// </summary>
        private object IntervalForDateTimeFieldFilterByDateTime(object value)
        {
            var dateTimeFormat = UserFormatConfig.DateTimeFormat;
            var date = DateTime.ParseExact((string)value, dateTimeFormat, CultureInfo.InvariantCulture);

            DateTime valueStart;
            DateTime valueEnd;

            switch (Op)
            {
                case Operator.Eq:   // Field equal to date -- use time interval from start of given day to start of following day
                    valueStart = date.Date;
                    // A value on day D gives the interval (D;D+1).
                    valueEnd = date.Date + TimeSpan.FromDays(1);
                    break;
                case Operator.Gt:
                case Operator.Gte:  // Field greater or equal to date -- use time interval from start of given day to end of time
                    valueStart = date.Date;
                    // DateTime.MaxValue and DateTime.MinValue stand for open ends and are
                    // formatted with DateFormat like any other bound.
                    valueEnd = DateTime.MaxValue;
                    break;
                case Operator.Lt:
                case Operator.Lte:
                    valueStart = DateTime.MinValue;
                    valueEnd = date.Date + TimeSpan.FromDays(1);
                    break;
                case Operator.NotEq:
                default:
                    // NotEq, None and the string-only operators all throw, so callers must not
                    // pass them for date fields.
                    throw new Service.DalnoVikServiceException(string.Format("Filter operator {0} is not supported for DateTime filters", Op));
            }

            return FilterValueFormatter.FormatDateInterval(valueStart, valueEnd, UserFormatConfig.DateFormat);
        }

        /// <summary>
        /// The parsing rules match the method above. Here Gt starts at the following day, so the
        /// given day itself is excluded.
        /// </summary>
        private object IntervalForDateTimeFieldFilterByDate(object value)
        {
            var dateTimeFormat = UserFormatConfig.DateTimeFormat;
            var date = DateTime.ParseExact((string)value, dateTimeFormat, CultureInfo.InvariantCulture);

            DateTime valueStart;
            DateTime valueEnd;

            switch (Op)
            {
                case Operator.Eq:   // Date equal to field -- use time interval from start of given day to start of following day
                    valueStart = date.Date;
                    valueEnd = date.Date + TimeSpan.FromDays(1);
                    break;
                case Operator.Gt:
                    valueStart = date.Date + TimeSpan.FromDays(1);
                    valueEnd = DateTime.MaxValue;
                    break;
                case Operator.Gte:  // Date greater or equal to field -- use time interval from start of field day to end of time
                    valueStart = date.Date;
                    valueEnd = DateTime.MaxValue;
                    break;
                case Operator.Lt:   // Date less to field -- use time interval from start of time to start of field day
                    valueStart = DateTime.MinValue;
                    valueEnd = date.Date;
                    break;
                case Operator.Lte:  // Date less or equal to field -- use time interval from start of time to start of day following field
                    valueStart = DateTime.MinValue;
                    valueEnd = date.Date + TimeSpan.FromDays(1);
                    break;
                case Operator.NotEq:
                default:
                    throw new Service.DalnoVikServiceException(string.Format("Filter operator {0} is not supported for DateTime filters", Op));
            }

            return FilterValueFormatter.FormatDateInterval(valueStart, valueEnd, UserFormatConfig.DateFormat);
        }

        /// <summary>
        /// For Date fields the bounds sit one day earlier than for DateTime fields. For example, Eq
        /// on day D gives (D-1;D).
        /// </summary>
        private object IntervalForDateFieldFilterByDate(object value)
        {
            var dateTimeFormat = UserFormatConfig.DateTimeFormat;
            var date = DateTime.ParseExact((string)value, dateTimeFormat, CultureInfo.InvariantCulture);

            DateTime valueStart;
            DateTime valueEnd;

            switch (Op)
            {
                case Operator.Eq:   // Field equal to date -- use date interval containing given date
                    // Subtracting a day from a date on DateTime.MinValue's day throws
                    // ArgumentOutOfRangeException.
                    valueStart = date.Date - TimeSpan.FromDays(1);
                    valueEnd = date.Date;
                    break;
                case Operator.Gt:   // Field greater than date -- use date interval after given date to end of time
                    valueStart = date.Date;
                    valueEnd = DateTime.MaxValue;
                    break;
                case Operator.Gte:  // Field greater or equal to date -- use time interval from start of containing day to end of time
                    valueStart = date.Date - TimeSpan.FromDays(1);
                    valueEnd = DateTime.MaxValue;
                    break;
                case Operator.Lt:
                    valueStart = DateTime.MinValue;
                    valueEnd = date.Date - TimeSpan.FromDays(1);
                    break;
                case Operator.Lte:  // Field less or equal to date: use time interval containing given day
                    valueStart = DateTime.MinValue;
                    valueEnd = date.Date;
                    break;
                case Operator.NotEq:
                default:
                    throw new Service.DalnoVikServiceException(string.Format("Filter operator {0} is not supported for Date filters", Op));
            }
            return FilterValueFormatter.FormatDateInterval(valueStart, valueEnd, UserFormatConfig.DateFormat);
        }

        /// <summary>
        /// None is the default value of Op, and every date interval method rejects it.
        /// </summary>
        public enum Operator
        {
            None,
            Eq,
            NotEq,
            Gt,
            Gte,
            Lt,
            Lte,
            Contains,
            DoesNotContain,
            StartsWith,
            EndsWith
        }
    }
}
