/*
 * Turns a collection of Orchestrator activity filters into a Where clause on an IQueryable. Each
 * filter's name is mapped to a property name through the SiteUser internal-name table, its value
 * is converted to that property's type, and an equality or inequality test is built. All the tests
 * are joined with AndAlso into a single lambda, and the resulting call is handed to the source's
 * query provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Evmeto.IntegrationPack.Microsoft.Office365.Activities;
using Evmeto.IntegrationPack.Microsoft.Office365.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Service
{
    public class LinqQueryBuilder
    {
        private readonly IFilterCollection _activityFilters;

        public LinqQueryBuilder(IFilterCollection activityFilters)
        {
            _activityFilters = activityFilters;
        }

        public IQueryable<T> BuildQuery<T>(IQueryable<T> queryableData)
        {
            // With no filters the source is returned unchanged, which also keeps BuildWhereClause
            // from ever receiving an empty list.
            if (_activityFilters == null || _activityFilters.Count == 0)
            {
                return queryableData;
            }

            return BuildQuery<T>(_activityFilters, queryableData);
        }

        private IQueryable<T> BuildQuery<T>(IFilterCollection activityFilters, IQueryable queryableData)
        {
            // Parameter
            ParameterExpression parameterExpression = Expression.Parameter(typeof(T), typeof(T).Name.ToLower());

            // Where Lambda Clause
            Expression<Func<T, bool>> whereLambdaExpression = Expression.Lambda<Func<T, bool>>
                (BuildWhereClause(BuildFilterExpression<T>(activityFilters, parameterExpression)), parameterExpression);

            // Where Method Call
            MethodCallExpression whereMethodCallExpression = Expression.Call(
                typeof(Queryable),
                "Where",
                new Type[] { typeof(T) },
                queryableData.Expression, whereLambdaExpression);

            // Builds Queryable.Where(source, lambda) as an expression and lets the provider create
            // the query, so nothing runs until the result is enumerated.
            return queryableData.Provider.CreateQuery<T>(whereMethodCallExpression);
        }

        private List<Expression> BuildFilterExpression<T>(IFilterCollection activityFilters,
            Expression parameter)
        {
            var allFilters = new List<Expression>(activityFilters.Count);
            foreach (IFilterCriteria activityFilter in _activityFilters)
            {
                // The dictionary indexer throws KeyNotFoundException when a filter name has no
                // entry in the internal-name table.
                string internalName = Activities.ActivityData.SiteUser.InternalNames[activityFilter.Name];
                // GetProperty returns null for a name that T lacks, so such a name fails here with
                // NullReferenceException.
                Type propertyType = typeof(T).GetProperty(internalName, BindingFlags.Public | BindingFlags.Instance).PropertyType;
                // Converting the value to the property type gives both operands the same type,
                // which Expression.Equal and NotEqual require.
                object right = activityFilter.Value.As(propertyType);
                
                Relation filterRelation = activityFilter.Relation;

                Expression left = Expression.Property(parameter, typeof(T).GetProperty(internalName));
                Expression right2 = Expression.Constant(right);

                // Only Equals and NotEquals relations produce a test; any other relation throws.
                AddFilterExpression(allFilters, left, right2, filterRelation);
            }

            return allFilters;
        }

        private static void AddFilterExpression(ICollection<Expression> filters, Expression left,
            Expression right, Relation filterRelation)
        {
            switch (filterRelation)
            {
                case Relation.Equals:
                    filters.Add(Expression.Equal(left, right));
                    break;
                case Relation.NotEquals:
                    filters.Add(Expression.NotEqual(left, right));
                    break;
                default:
                    throw ExceptionFactory.FilterRelationNotSupported(filterRelation);
            }
        }

        /// <summary>
        /// Folds from the left: three tests a, b and c give (a AndAlso b) AndAlso c, so evaluation
        /// stops at the first false test.
        /// </summary>
        private static Expression BuildWhereClause(IList<Expression> filters)
        {
            Expression expression;

            switch (filters.Count)
            {
                case 0:
                    throw ExceptionFactory.NoFiltersDefined();
                case 1:
                    return filters[0];
                default:
                    expression = Expression.AndAlso(filters[0], filters[1]);
                    if (filters.Count == 2)
                    {
                        return expression;
                    }

                    for (var index = 2; index < filters.Count; index++)
                    {
                        expression = Expression.AndAlso(expression, filters[index]);
                    }

                    return expression;
            }
        }
    }
}
