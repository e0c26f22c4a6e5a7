/*
 * Sets the comparison relations, and for some types a value browser, on one platform activity
 * filter. Each method changes the wrapped filter and returns this for chaining.
 */
namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context
{
    using Microsoft.SystemCenter.Orchestrator.Integration;

    public class FilterDesigner
    {
        private readonly IActivityFilter _filter;

        /// <summary>
        /// The six comparison relations, used for both date-time and numeric filters.
        /// </summary>
        private const Relation DateTimeRelations = Relation.EqualTo | Relation.NotEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo;
        private const Relation BooleanRelation = Relation.EqualTo | Relation.NotEqualTo;
        /// <summary>
        /// Ids, like booleans, allow only equality and inequality.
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
            // Text filters get equality, containment, prefix, suffix and pattern-match relations,
            // but no browser.
            _filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain |
                                    Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.DoesNotMatch);
            return this;
        }

        public FilterDesigner AsId()
        {
            _filter.WithRelations(IdRelation);
            return this;
        }

        public FilterDesigner WithListBrowser(System.Collections.IEnumerable browserItems)
        {
            _filter.WithListBrowser(browserItems);
            return this;
        }

        public FilterDesigner AsNumeric()
        {
            // Numbers share the date-time relation set but get no date-time browser.
            _filter.WithRelations(DateTimeRelations);
            return this;
        }
    }
}
