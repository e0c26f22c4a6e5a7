/*
 * Describes a filter as data: an attribute name, a Relation and a runtime value. One static
 * factory exists for each Relation member the class uses, and each wraps the given object in a new
 * RuntimeValue. The properties stay settable after construction. Evaluation is not available here:
 * calling Matches through IFilterCriteria throws NotSupportedException, so a criterion can only be
 * read for its name, relation and value.
 */
using Evmeto.IntegrationPack.Common.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain
{
    public class FilterCriteria : IFilterCriteria
    {
        /// <summary>
        /// Stores the three parts as given, with no checks. A null name or value is kept as is.
        /// </summary>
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
        /// Every factory below follows this pattern. For example, EqualTo("Name", "x") gives Name
        /// "Name", Relation.EqualTo and a RuntimeValue wrapping "x".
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
        /// This static Matches builds a criterion. It is separate from the explicit
        /// IFilterCriteria.Matches below, which throws.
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
        /// Reachable only when the object is cast to IFilterCriteria. Any such call throws,
        /// whatever value is passed.
        /// </summary>
        bool IFilterCriteria.Matches(object value)
        {
            throw new System.NotSupportedException();
        }
    }
}
