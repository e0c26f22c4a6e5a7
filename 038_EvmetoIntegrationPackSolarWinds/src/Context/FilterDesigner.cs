/*
 * Configures one activity filter through a fluent chain. Each As method picks the set of
 * comparison relations that fits a value type, and some also attach a matching browser. Every
 * method returns the same designer, so calls can be chained after DesignFilter.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Context
{
    public class FilterDesigner
    {

        private readonly IActivityFilter _filter;
        /// <summary>
        /// Relation values combine as bit flags, so one value carries the whole set of allowed
        /// comparisons. Dates get only the ordering relations, not equality.
        /// </summary>
        private const Relation DateTimeRelations = Relation.GreaterThan | Relation.GreaterThanOrEqual | Relation.LessThan | Relation.LessThanOrEqual;
        private const Relation BooleanRelation = Relation.EqualTo | Relation.NotEqualTo;
        /// <summary>
        /// This holds the same two relations as BooleanRelation and is meant for filters that match
        /// an exact identifier.
        /// </summary>
        private const Relation IdRelation = Relation.EqualTo | Relation.NotEqualTo;

        public FilterDesigner(IActivityFilter filter)
        {
            _filter = filter;
        }

        public FilterDesigner AsBoolean()
        {
            _filter.WithRelations(BooleanRelation).WithBooleanBrowser();
            return this;
        }

        public FilterDesigner AsDatetime()
        {
            _filter.WithRelations(DateTimeRelations).WithDateTimeBrowser();
            return this;
        }

        public FilterDesigner AsString()
        {
            // Text filters allow equality, substring, prefix, suffix and pattern matching.
            _filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain |
                                  Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            return this;
        }

        public FilterDesigner AsId()
        {
            _filter.WithRelations(IdRelation);
            return this;
        }

        /// <summary>
        /// The items are passed through unchanged, and this method sets no relations of its own.
        /// </summary>
        public FilterDesigner WithListBrowser(System.Collections.IEnumerable browserItems)
        {
            _filter.WithListBrowser(browserItems);
            return this;
        }

        public FilterDesigner AsNumeric()
        {
            _filter.WithRelations(Relation.NotEqualTo | Relation.EqualTo | Relation.GreaterThanOrEqual |
                                  Relation.LessThanOrEqual | Relation.GreaterThan | Relation.LessThan);
            return this;
        }
    }
}
