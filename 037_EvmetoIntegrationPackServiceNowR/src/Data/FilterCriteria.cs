/*
 * Describes one filter condition as a field name, a Relation and a runtime value. The static
 * factories are shorthand for the constructor, one per relation, and each wraps the raw value in a
 * RuntimeValue. For example, EqualTo("state", 1) yields Name "state", Relation.Equal and a value
 * holding 1. The criteria only carry the condition for other code to use, since evaluating one
 * through IFilterCriteria.Matches throws NotSupportedException.
 */
using System;
using Evmeto.IntegrationPack.ServiceNow.Rest.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Data
{
    public class FilterCriteria : IFilterCriteria
    {
        public FilterCriteria(string name, Relation relation, IRuntimeValue value)
        {
            Name = name;
            Relation = relation;
            Value = value;
        }

        public string Name { get; set; }
        public Relation Relation { get; set; }
        public IRuntimeValue Value { get; set; }

        /// <summary>
        /// No check is made on the name or the value before wrapping. Any object is accepted as the
        /// value.
        /// </summary>
        public static IFilterCriteria EqualTo(string name, object value)
        {
            return new FilterCriteria(name, Relation.Equal, new RuntimeValue(value));
        }

        public static IFilterCriteria NotEqualTo(string name, object value)
        {
            return new FilterCriteria(name, Relation.NotEqual, new RuntimeValue(value));
        }

        public static IFilterCriteria LessThan(string name, object value)
        {
            return new FilterCriteria(name, Relation.LessThan, new RuntimeValue(value));
        }

        public static IFilterCriteria LessThanOrEqualTo(string name, object value)
        {
            return new FilterCriteria(name, Relation.LessThanOrEqual, new RuntimeValue(value));
        }
        public static IFilterCriteria GreaterThan(string name, object value)
        {
            return new FilterCriteria(name, Relation.GreaterThan, new RuntimeValue(value));
        }

        public static IFilterCriteria GreaterThanOrEqualTo(string name, object value)
        {
            return new FilterCriteria(name, Relation.GreaterThanOrEqual, new RuntimeValue(value));
        }

        /// <summary>
        /// Matches and DoesNotMatch build the regex relations. They are factories with two
        /// parameters and are unrelated to the interface's Matches method below.
        /// </summary>
        public static IFilterCriteria Matches(string name, object value)
        {
            return new FilterCriteria(name, Relation.RegexMatch, new RuntimeValue(value));
        }

        public static IFilterCriteria DoesNotMatch(string name, object value)
        {
            return new FilterCriteria(name, Relation.NegatedRegexMatch, new RuntimeValue(value));
        }

        public static IFilterCriteria Contains(string name, object value)
        {
            return new FilterCriteria(name, Relation.Contains, new RuntimeValue(value)); ;
        }

        public static IFilterCriteria StartsWith(string name, object value)
        {
            return new FilterCriteria(name, Relation.StartsWith, new RuntimeValue(value));
        }

        public static IFilterCriteria EndsWith(string name, object value)
        {
            return new FilterCriteria(name, Relation.EndsWith, new RuntimeValue(value));
        }

        public static IFilterCriteria DoesNotContain(string name, object value)
        {
            return new FilterCriteria(name, Relation.NotContains, new RuntimeValue(value));
        }

        /// <summary>
        /// This is implemented explicitly, so it is reachable only through the interface. Every
        /// call throws, so no code can test values in memory with these criteria.
        /// </summary>
        bool IFilterCriteria.Matches(object value)
        {
            throw new NotSupportedException();
        }
    }
}
