/*
 * Pairs a runbook property name with its value, held as a RuntimeValue so it can be read back as
 * any type that class supports. Two properties are equal when their names match ordinally and the
 * text of their values matches.
 */
using System;
using Evmeto.Common.Extensions;

namespace Evmeto.Common.Integration.Activity.Request
{
    public class RunbookProperty : IEquatable<RunbookProperty>
    {
        public RunbookProperty(string name, object value)
        {
            Name = name;
            // Any input, null included, is reduced to text here; null becomes an empty value.
            Value = new RuntimeValue(value);
        }

        public string Name { get; private set; }
        public RuntimeValue Value { get; private set; }

        public override string ToString()
        {
            return "{0} = {1}".FormatWith(Name, Value);
        }

        public bool Equals(RunbookProperty other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return string.Equals(Name, other.Name) && Equals(Value, other.Value);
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
            // Uses the runtime type, so only instances of the same exact class can compare equal.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((RunbookProperty) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the same two fields that Equals uses, wrapping on overflow.
                return ((Name != null ? Name.GetHashCode() : 0)*397) ^ (Value != null ? Value.GetHashCode() : 0);
            }
        }

        public static bool operator ==(RunbookProperty left, RunbookProperty right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(RunbookProperty left, RunbookProperty right)
        {
            return !Equals(left, right);
        }
    }
}
