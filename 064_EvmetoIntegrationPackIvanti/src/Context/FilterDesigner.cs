/*
 * Configures an Orchestrator activity filter through a chainable wrapper. Each method sets which
 * comparison relations the filter offers and, for booleans, dates and lists, which value browser
 * it shows. It then returns the same designer so calls can be chained.
 */
using System.Collections;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Context
{
    public class FilterDesigner : IFilterDesigner
    {
        /// <summary>
        /// Relation values are combined with |, so this set offers all six comparisons; AsNumeric
        /// applies this same set.
        /// </summary>
        public const Relation DateTimeRelations = Relation.EqualTo | Relation.NotEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo;
        /// <summary>
        /// Boolean, id and string filters offer only equality and inequality.
        /// </summary>
        public const Relation BooleanRelation = Relation.EqualTo | Relation.NotEqualTo;
        public const Relation IdRelation = Relation.EqualTo | Relation.NotEqualTo;
        public const Relation StringRelation = Relation.EqualTo | Relation.NotEqualTo;

        private readonly IActivityFilter _filter;
        public FilterDesigner(IActivityFilter filter)
        {
            _filter = filter;
        }

        public IFilterDesigner AsBoolean()
        {
            _filter.WithRelations(BooleanRelation).WithBooleanBrowser();
            return this;
        }

        public IFilterDesigner AsDateTime()
        {
            _filter.WithRelations(DateTimeRelations).WithDateTimeBrowser();
            return this;
        }

        public IFilterDesigner AsString()
        {
            _filter.WithRelations(StringRelation);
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

        public IFilterDesigner AsNumeric()
        {
            _filter.WithRelations(DateTimeRelations);
            return this;
        }
    }
}
