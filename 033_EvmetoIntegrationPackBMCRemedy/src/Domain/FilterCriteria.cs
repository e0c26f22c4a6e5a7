/*
 * Holds one filter condition: a field name, a Relation and a runtime value. Static factories, one
 * per relation, wrap a plain object in a new RuntimeValue. The criterion only carries data: its
 * IFilterCriteria.Matches member throws NotSupportedException, so it cannot test a value itself.
 */
using System;
using Evmeto.IntegrationPack.BMC.Remedy.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Domain
{
    public class FilterCriteria : IFilterCriteria
    {
        /// <summary>
        /// The value is stored as given; only the static factories wrap a raw object in a
        /// RuntimeValue.
        /// </summary>
        public FilterCriteria(string name, Relation relation, IRuntimeValue value)
        {
            Name = name;
            Relation = relation;
            Value = value;
        }

        /// <summary>
        /// All twelve factories have the same shape and differ only in the Relation they pass to
        /// the constructor.
        /// </summary>
        public static IFilterCriteria EqualTo(string name, object value)
        {
            return new FilterCriteria(name, Relation.EqualTo, new RuntimeValue(value));
        }

        public static IFilterCriteria NotEqualTo(string name, object value)
        {
            return new FilterCriteria(name, Relation.NotEqualTo, new RuntimeValue(value));
        }

        public static IFilterCriteria LessThan(string name, object value)
        {
            return new FilterCriteria(name, Relation.LessThan, new RuntimeValue(value));
        }

        public static IFilterCriteria LessThanOrEqualTo(string name, object value)
        {
            return new FilterCriteria(name, Relation.LessThanOrEqualTo, new RuntimeValue(value));
        }

        public static IFilterCriteria GreaterThan(string name, object value)
        {
            return new FilterCriteria(name, Relation.GreaterThan, new RuntimeValue(value));
        }

        public static IFilterCriteria GreaterThanOrEqualTo(string name, object value)
        {
            return new FilterCriteria(name, Relation.GreaterThanOrEqualTo, new RuntimeValue(value));
        }

        /// <summary>
        /// Builds a criterion with Relation.Matches. It does not test anything, unlike the
        /// interface member of the same name below.
        /// </summary>
        public static IFilterCriteria Matches(string name, object value)
        {
            return new FilterCriteria(name, Relation.Matches, new RuntimeValue(value));
        }

        public static IFilterCriteria DoesNotMatch(string name, object value)
        {
            return new FilterCriteria(name, Relation.DoesNotMatch, new RuntimeValue(value));
        }

        public static IFilterCriteria Contains(string name, object value)
        {
            return new FilterCriteria(name, Relation.Contains, new RuntimeValue(value));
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
            return new FilterCriteria(name, Relation.DoesNotContain, new RuntimeValue(value));
        }

        /// <summary>
        /// Explicit implementation, reachable only through IFilterCriteria, and it throws on every
        /// call.
        /// </summary>
        bool IFilterCriteria.Matches(object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The setters let a criterion's name, relation or value be changed after a factory has
        /// built it.
        /// </summary>
        public string Name { get; set; }
        public Relation Relation { get; set; }
        public IRuntimeValue Value { get; set; }
    }
}
