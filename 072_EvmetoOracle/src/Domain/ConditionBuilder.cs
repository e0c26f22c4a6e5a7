/*
 * Records WHERE conditions for one column on a command builder through a fluent chain. The builder
 * is made with a parent CommandBuilderBase and a column name. Each method appends one
 * FilterDescriptor, pairing that name and the value with a fixed operator, to the parent's shared
 * Filters list. It then returns a new WhereClauseBuilder on the same parent, so the chain can go
 * on. The parent's GenerateWhereExpression later joins all recorded filters with AND, in the order
 * they were added.
 */
using Evmeto.IntegrationModule.Common;
using System;

namespace Evmeto.Oracle.Domain
{
    class ConditionBuilder : IConditionBuilder
    {
        /// <summary>
        /// Shared with every WhereClauseBuilder returned, so every condition in a chain lands in
        /// one Filters list.
        /// </summary>
        private readonly CommandBuilderBase _parent;
        /// <summary>
        /// Stored unquoted. It is wrapped in double quotes only when the filter expression is
        /// generated, which throws if the name is null or empty.
        /// </summary>
        private readonly string _name;

        public ConditionBuilder(CommandBuilderBase parent, string name)
        {
            _parent = parent;
            _name = name;
        }

        /// <summary>
        /// A DBNull.Value argument becomes "IS NULL" at generation rather than a bound parameter;
        /// NotEqualTo likewise yields "IS NOT NULL".
        /// </summary>
        public IWhereClauseBuilder EqualTo(object value)
        {
            _parent.Filters.Add(new FilterDescriptor(_name, FilterOperator.EqualTo, value));

            return new WhereClauseBuilder(_parent);
        }

        public IWhereClauseBuilder NotEqualTo(object value)
        {
            _parent.Filters.Add(new FilterDescriptor(_name, FilterOperator.NotEqualTo, value));

            return new WhereClauseBuilder(_parent);
        }

        public IWhereClauseBuilder LessThan(object value)
        {
            _parent.Filters.Add(new FilterDescriptor(_name, FilterOperator.LessThan, value));

            return new WhereClauseBuilder(_parent);
        }

        public IWhereClauseBuilder LessThanOrEqualTo(object value)
        {
            _parent.Filters.Add(new FilterDescriptor(_name, FilterOperator.LessThanOrEqualTo, value));

            return new WhereClauseBuilder(_parent);
        }

        public IWhereClauseBuilder GreaterThan(object value)
        {
            _parent.Filters.Add(new FilterDescriptor(_name, FilterOperator.GreaterThan, value));

            return new WhereClauseBuilder(_parent);
        }

        public IWhereClauseBuilder GreaterThanOrEqualTo(object value)
        {
            _parent.Filters.Add(new FilterDescriptor(_name, FilterOperator.GreaterThanOrEqualTo, value));

            return new WhereClauseBuilder(_parent);
        }

        /// <summary>
        /// Maps to the same LIKE path as Matches, so the value is bound as-is. Any % or _ it holds
        /// acts as a wildcard, and no ESCAPE clause is added.
        /// </summary>
        public IWhereClauseBuilder Like(object value)
        {
            _parent.Filters.Add(new FilterDescriptor(_name, FilterOperator.Like, value));

            return new WhereClauseBuilder(_parent);
        }

        public IWhereClauseBuilder NotLike(object value)
        {
            _parent.Filters.Add(new FilterDescriptor(_name, FilterOperator.NotLike, value));

            return new WhereClauseBuilder(_parent);
        }

        /// <summary>
        /// Unlike Like, the Contains operator escapes \, _ and % in the value's string form and
        /// wraps it in %…%. For example, "a_b" is bound as "%a\_b%" with ESCAPE '\'.
        /// </summary>
        public IWhereClauseBuilder ContainsLike(object value)
        {
            _parent.Filters.Add(new FilterDescriptor(_name, FilterOperator.Contains, value));

            return new WhereClauseBuilder(_parent);
        }

        public IWhereClauseBuilder DoesNotContain(object value)
        {
            _parent.Filters.Add(new FilterDescriptor(_name, FilterOperator.DoesNotContain, value));

            return new WhereClauseBuilder(_parent);
        }

        public IWhereClauseBuilder StartsWith(object value)
        {
            _parent.Filters.Add(new FilterDescriptor(_name, FilterOperator.StartsWith, value));

            return new WhereClauseBuilder(_parent);
        }

        public IWhereClauseBuilder EndsWith(object value)
        {
            _parent.Filters.Add(new FilterDescriptor(_name, FilterOperator.EndsWith, value));

            return new WhereClauseBuilder(_parent);
        }


    }
}
