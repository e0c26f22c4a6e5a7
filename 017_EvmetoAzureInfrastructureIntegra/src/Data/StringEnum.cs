/*
 * Provides string-backed enum-like values whose equality depends on the runtime type and an exact,
 * case-sensitive Value. AlertSortOrder builds on it with two values, "asc" and "desc". Its Parse
 * maps the accepted spellings onto those two values.
 */
using System;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Extensions;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class AlertSortOrder : StringEnum
    {
        private AlertSortOrder(string value) : base(value)
        {
        }

        /// <summary>
        /// Each read creates a new instance; comparisons still work because == and Equals compare
        /// Value, not references.
        /// </summary>
        public static AlertSortOrder Ascending => new AlertSortOrder("asc");
        public static AlertSortOrder Descending => new AlertSortOrder("desc");

        /// <summary>
        /// Accepts asc, ascending, desc and descending in any letter case; null, empty or any other
        /// text throws through ExceptionFactory.
        /// </summary>
        public static AlertSortOrder Parse(string value)
        {
            if (IsAscending(value))
            {
                return Ascending;
            }

            if (IsDescending(value))
            {
                return Descending;
            }

            throw ExceptionFactory.InvalidSortOrder(value);
        }

        private static bool IsDescending(string value)
        {
            return value.IsNotNullOrEmpty() && (value.EqualsIgnoreCase("desc") || value.EqualsIgnoreCase("descending"));
        }

        private static bool IsAscending(string value)
        {
            return value.IsNotNullOrEmpty() && (value.EqualsIgnoreCase("asc") || value.EqualsIgnoreCase("ascending"));
        }
    }

    public abstract class StringEnum
    {
        protected StringEnum(string value)
        {
            Value = value;
        }

        /// <summary>
        /// The public setter means changing Value alters equality and the hash code, so an instance
        /// used as a dictionary key must not be changed.
        /// </summary>
        public string Value { get; set; }

        protected bool Equals(StringEnum other)
        {
            // Ordinal, case-sensitive comparison, so a Value of "ASC" does not equal Ascending.
            return string.Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((StringEnum) obj);
        }

        public static bool operator ==(StringEnum lhs, StringEnum rhs)
        {
            return ReferenceEquals(lhs, null) ? ReferenceEquals(rhs, null) : lhs.Equals((object)rhs);
        }

        public static bool operator !=(StringEnum lhs, StringEnum rhs)
        {
            return !(lhs == rhs);
        }

        public override int GetHashCode()
        {
            return Value?.GetHashCode() ?? 0;
        }
    }

}
