/*
 * Describes a single filter condition (a field name, a relation and a comparison value) and tests
 * incoming values against it. The comparison value is kept as a RuntimeValue, so it is held as
 * text and converted to the tested value's own runtime type at match time. The static factories
 * build a criterion for each relation, and the explicit Matches picks the comparison by Relation.
 * Equality and hashing cover name, relation and value text, so equal criteria behave alike as set
 * members or dictionary keys.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.Integration.Activity.Request
{
    public class FilterCriteria : IFilterCriteria
    {
        /// <summary>
        /// The value is reduced to its text form right away, and later matching converts that text
        /// back to whatever type is being tested.
        /// </summary>
        public FilterCriteria(string name, Relation relation, object value)
        {
            Name = name;
            Relation = relation;
            Value = new RuntimeValue(value);
        }

        /// <summary>
        /// Copies by text: other.Value goes to the RuntimeValue constructor, which reads its
        /// AsString, so the copy gets its own value object rather than sharing the original's.
        /// </summary>
        public FilterCriteria(IFilterCriteria other)
            : this(other.Name, other.Relation, other.Value)
        {
        }

        public string Name { get; set; }
        public Relation Relation { get; set; }
        public IRuntimeValue Value { get; set; }

        public static IFilterCriteria EqualTo(string name, object value)
        {
            return new FilterCriteria(name, Relation.EqualTo, value);
        }

        public static IFilterCriteria NotEqualTo(string name, object value)
        {
            return new FilterCriteria(name, Relation.NotEqualTo, value);
        }

        public static IFilterCriteria LessThan(string name, object value)
        {
            return new FilterCriteria(name, Relation.LessThan, value);
        }

        public static IFilterCriteria LessThanOrEqualTo(string name, object value)
        {
            return new FilterCriteria(name, Relation.LessThanOrEqualTo, value);
        }

        public static IFilterCriteria GreaterThan(string name, object value)
        {
            return new FilterCriteria(name, Relation.GreaterThan, value);
        }

        public static IFilterCriteria GreaterThanOrEqualTo(string name, object value)
        {
            return new FilterCriteria(name, Relation.GreaterThanOrEqualTo, value);
        }

        /// <summary>
        /// The text relations take string values only; for Matches and DoesNotMatch the value is
        /// used as a regular expression pattern.
        /// </summary>
        public static IFilterCriteria Matches(string name, string value)
        {
            return new FilterCriteria(name, Relation.Matches, value);
        }

        public static IFilterCriteria DoesNotMatch(string name, string value)
        {
            return new FilterCriteria(name, Relation.DoesNotMatch, value);
        }

        public static IFilterCriteria Contains(string name, string value)
        {
            return new FilterCriteria(name, Relation.Contains, value);
        }

        public static IFilterCriteria StartsWith(string name, string value)
        {
            return new FilterCriteria(name, Relation.StartsWith, value);
        }

        public static IFilterCriteria EndsWith(string name, string value)
        {
            return new FilterCriteria(name, Relation.EndsWith, value);
        }

        public static IFilterCriteria DoesNotContain(string name, string value)
        {
            return new FilterCriteria(name, Relation.DoesNotContain, value);
        }

        /// <summary>
        /// The incoming value sits on the left and the stored value, converted to the incoming
        /// value's runtime type, on the right. A null incoming value throws at GetType. Example:
        /// stored "5", GreaterThan, incoming int 7: As(typeof(int)) gives 5, and 7 &gt; 5 returns
        /// true.
        /// </summary>
        bool IFilterCriteria.Matches(object value)
        {
            var valueType = value.GetType();
            var oType = Value.As(valueType);

            switch (Relation)
            {
                case Relation.EqualTo:
                    // Both sides now share a type, so boxed Equals compares the values themselves;
                    // for example, int 5 equals the converted "5".
                    return value.Equals(oType);
                case Relation.NotEqualTo:
                    return !value.Equals(oType);
                case Relation.LessThan:
                // Before and After are handled exactly like LessThan and GreaterThan.
                case Relation.Before:
                    // The dynamic casts bind the operator at run time for the converted type; a
                    // type without that operator fails at run time, not at compile time.
                    return (dynamic)value < (dynamic)oType;
                case Relation.LessThanOrEqualTo:
                    return (dynamic)value <= (dynamic)oType;
                case Relation.GreaterThan:
                case Relation.After:
                    return (dynamic)value > (dynamic)oType;
                case Relation.GreaterThanOrEqualTo:
                    return (dynamic)value >= (dynamic)oType;
                // The text relations compare the incoming value's ToString output against the
                // stored text, with no type conversion.
                case Relation.Contains:
                    return value.ToString().Contains(Value.AsString());
                case Relation.DoesNotContain:
                    return !value.ToString().Contains(Value.AsString());
                case Relation.StartsWith:
                    return value.ToString().StartsWith(Value.AsString());
                case Relation.EndsWith:
                    return value.ToString().EndsWith(Value.AsString());
                case Relation.Matches:
                    return Regex.IsMatch(value.ToString(), Value.AsString());
                case Relation.DoesNotMatch:
                    return !Regex.IsMatch(value.ToString(), Value.AsString());
                // Any Relation member not listed above ends up here.
                default:
                    throw new ArgumentException("Relation not supported.");
            }
        }

        public override string ToString()
        {
            // For example, name Status, relation EqualTo and value Running give "Status EqualTo
            // Running".
            return Name + " " + Relation + " " + Value.AsString();
        }

        public bool Equals(FilterCriteria other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The value comparison goes through the value's own Equals; for a RuntimeValue that is
            // an ordinal compare of the stored text.
            return Equals(other.Name, Name) && Equals(other.Relation, Relation) && Equals(other.Value, Value);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires an exact type match, so a subclass instance never equals a FilterCriteria.
            if (obj.GetType() != typeof(FilterCriteria))
            {
                return false;
            }

            return Equals((FilterCriteria)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var result = (Name != null ? Name.GetHashCode() : 0);
                // Mixes the same three fields that Equals compares, so equal criteria hash alike;
                // unchecked lets the multiplication wrap instead of throwing.
                result = (result * 397) ^ Relation.GetHashCode();
                result = (result * 397) ^ (Value != null ? Value.GetHashCode() : 0);
                return result;
            }
        }

        public static bool operator ==(FilterCriteria left, FilterCriteria right)
        {
            // Static object.Equals deals with null on either side before it calls the instance
            // Equals.
            return Equals(left, right);
        }

        public static bool operator !=(FilterCriteria left, FilterCriteria right)
        {
            return !Equals(left, right);
        }
    }
}
