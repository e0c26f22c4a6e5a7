/*
 * Describes one filter condition as a field name, an operator, a value and the value's type.
 * Operator is a flags enum in which each basic operator has its own bit. String, Numeric and
 * DateTime are masks that combine the operators suited to each kind of value.
 */
using System;
using Evmeto.Azure.Infrastructure.Integration.Extensions;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class Filter
    {
        public Filter(string name, Operator op, object value, Type type)
        {
            // Name is required; null or empty throws, while the value and type may be null.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }
            Name = name;
            Op = op;
            Value = value;
            Type = type;
        }

        /// <summary>
        /// Converts the operator text with the ToEnum extension before delegating to the main
        /// constructor.
        /// </summary>
        public Filter(string name, string op, object value, Type type) : this(name, op.ToEnum<Operator>(), value, type)
        {
        }

        public string Name { get; }
        public Operator Op { get; }
        public object Value { get; }
        public Type Type { get; set; }

        [Flags]
        public enum Operator
        {
            /// <summary>
            /// Bits start at 1 &lt;&lt; 1, so no named member equals 0, the enum's default value.
            /// </summary>
            EqualTo = 1 << 1,
            NotEqualTo = 1 << 2,
            LessThan = 1 << 3,
            LessThanOrEqualTo = 1 << 4,
            GreaterThan = 1 << 5,
            GreaterThanOrEqualTo = 1 << 6,
            Before = 1 << 7,
            After = 1 << 8,
            Matches = 1 << 9,
            DoesNotMatch = 1 << 10,
            StartsWith = 1 << 11,
            EndsWith = 1 << 12,
            Contains = 1 << 13,
            DoesNotContain = 1 << 14,
            String = EqualTo | NotEqualTo | Matches | DoesNotMatch | StartsWith | EndsWith | Contains | DoesNotContain,
            Numeric = EqualTo | NotEqualTo | LessThan | LessThanOrEqualTo | GreaterThan | GreaterThanOrEqualTo,
            DateTime = Before | After
        }
    }
}
