/*
 * Holds one filter condition (a field name, a relation and the value as text), built from an
 * Orchestrator filter criterion or given directly. The two factory methods build the inclusive
 * lower bound and the exclusive upper bound of a range.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class Criteria
    {
        public Criteria(IFilterCriteria filter)
        {
            Name = filter.Name;
            Relation = filter.Relation;
            // The runtime value is turned into text here, so Value is a string whichever
            // constructor was used.
            Value = filter.Value.AsString();
        }

        public Criteria(string name, Relation relation, string value)
        {
            Name = name;
            Relation = relation;
            Value = value;
        }

        public static Criteria GreaterThanOrEqualTo(string name, string value)
        {
            return new Criteria(name, Relation.GreaterThanOrEqual, value);
        }

        public static Criteria LessThan(string name, string value)
        {
            return new Criteria(name, Relation.LessThan, value);
        }

        public string Name { get; set; }

        public Relation Relation { get; set; }

        public string Value { get; set; }
    }
}
