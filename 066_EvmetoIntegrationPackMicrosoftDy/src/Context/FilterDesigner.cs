/*
 * Fluent wrapper that sets which comparison relations and which value browser a designed activity
 * filter offers. Each method configures the wrapped filter and returns the same designer for
 * chaining.
 */
namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Context
{
    using System.Collections;
    using System;
    using global::Microsoft.SystemCenter.Orchestrator.Integration;
    using Relation = global::Microsoft.SystemCenter.Orchestrator.Integration.Relation;

    public class FilterDesigner
    {
        private readonly IActivityFilter _filter;
        /// <summary>
        /// Relation is a flag set, so the constants combine values with bitwise or; this one holds
        /// the six equality and ordering comparisons.
        /// </summary>
        private const Relation DateTimeRelations = Relation.Equal | Relation.NotEqual | Relation.GreaterThan | Relation.GreaterThanEqual
                                                 | Relation.LesserThan | Relation.LesserThanEqual;

        private const Relation BooleanRelation = Relation.Equal | Relation.NotEqual;
        private const Relation IdRelation = Relation.Equal | Relation.NotEqual;

        public FilterDesigner(IActivityFilter filter)
        {
            _filter = filter;
        }

		public FilterDesigner AsBoolean()
		{
			_filter
				.WithRelations(BooleanRelation)
				.WithBooleanBrowser();
			return this;
		}

		public FilterDesigner AsDatetime()
		{
			_filter
				.WithRelations(DateTimeRelations)
				.WithDateTimeBrowser();

			return this;
		}

		public FilterDesigner AsString()
		{
			// String filters get equality, contains, prefix, suffix and pattern-match relations,
			// with no browser.
			_filter
				.WithRelations(Relation.Equal | Relation.NotEqual | Relation.Contains | Relation.NotContains
				               | Relation.StartsWith | Relation.EndsWith | Relation.Matches | Relation.NotMatches);
			return this;
		}

		public FilterDesigner AsId()
		{
			// Only equality relations are set and no browser is added; callers add a list browser
			// when they have options.
			_filter.WithRelations(IdRelation);
			return this;
		}

		public FilterDesigner WithListBrowser(IEnumerable browserItems)
		{
			// An exception thrown while adding the list browser is swallowed, leaving the filter
			// with its relations only.
			try
			{
				_filter.WithListBrowser(browserItems);
			}
			catch (Exception)
			{
			}
			return this;
		}

		public FilterDesigner AsNumeric()
		{
			// Numbers reuse the six comparison relations defined for date-times, without a date
			// browser.
			_filter.WithRelations(DateTimeRelations);
			return this;
		}
    }
}
