/*
 * Fluent helper that sets which relations a filter offers and, for boolean and date-time filters,
 * which browser it shows. Each method changes the wrapped IActivityFilter and returns this, so
 * calls chain.
 */
namespace Evmeto.Common.Integration.Activity.Context2
{
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using System.Collections;


    public class FilterDesigner : IFilterDesigner
    {
        private readonly IActivityFilter _filter;
        /// <summary>
        /// Only the four ordering comparisons; equality is not included.
        /// </summary>
        public const Relation DateTimeRelations = Relation.LessThan | Relation.GreaterThan | Relation.LessThanOrEqualTo | Relation.GreaterThanOrEqualTo;
        /// <summary>
        /// BooleanRelation and IdRelation hold the same two relations, equal and not equal.
        /// </summary>
        public const Relation BooleanRelation = Relation.EqualTo | Relation.NotEqualTo;
        public const Relation IdRelation = Relation.EqualTo | Relation.NotEqualTo;

        public FilterDesigner(IActivityFilter filter)
        {
            _filter = filter;
        }

        public IFilterDesigner AsBoolean()
        {
            _filter.WithRelations(BooleanRelation)
                   .WithBooleanBrowser();
            return this;
        }

        public IFilterDesigner AsDateTime()
        {
            _filter.WithRelations(DateTimeRelations)
                   .WithDateTimeBrowser();
            return this;
        }

        /// <summary>
        /// The caller picks the relation flags, for example Relation.LessThan |
        /// Relation.GreaterThan, and the date-time browser is still set.
        /// </summary>
        public IFilterDesigner AsDateTime(Relation relation)
        {
            _filter.WithRelations(relation)
                   .WithDateTimeBrowser();
            return this;
        }

        public IFilterDesigner AsString()
        {
            // String filters get eight text relations, pattern matching among them, but no
            // ordering comparisons.
            _filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain |
                                  Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            return this;
        }

        public IFilterDesigner AsId()
        {
            _filter.WithRelations(IdRelation);
            return this;
        }

        public IFilterDesigner WithListBrowser(IEnumerable browserItems)
        {
            _filter.WithListBrowser(browserItems);
            return this;
        }

        /// <summary>
        /// Combines both sets: equal, not equal and the four ordering comparisons, six relations in
        /// all.
        /// </summary>
        public IFilterDesigner AsNumeric()
        {
            _filter.WithRelations(IdRelation | DateTimeRelations);
            return this;
        }
    }
}
