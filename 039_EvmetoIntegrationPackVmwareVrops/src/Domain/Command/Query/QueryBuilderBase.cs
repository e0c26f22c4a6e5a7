/*
 * Turns Orchestrator filter criteria into vROps query objects through reflection. Each builder
 * walks Filters and passes every criterion to every helper. A helper ignores criteria with other
 * names, checks the relation for its own name, and writes the value into the named property of the
 * query object. List properties are appended to, optionally after CSV splitting and conversion of
 * each element. Scalar properties are overwritten, and DateTimeRange properties receive their
 * start or end as Unix milliseconds. A criterion whose name no helper knows leaves the query
 * unchanged.
 */
using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Relation = Microsoft.SystemCenter.Orchestrator.Integration.Relation;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command.Query
{
    public abstract class QueryBuilderBase
    {
        protected QueryBuilderBase(IFilterCollection filters)
        {
            // A null collection fails here, at construction, rather than later in Build.
            Filters = filters ?? throw new ArgumentNullException(nameof(filters));
        }

        protected IFilterCollection Filters { get; }

        /// <summary>
        /// The name comparison is ordinal and case-sensitive; a criterion with another name returns
        /// quietly, which is what lets Build offer every criterion to every helper.
        /// </summary>
        protected void AddEqualToFilter(IFilterCriteria activityFilter, string filterName, string queryPropertyName, object targetObject, Type targetType, bool csvValue = false)
        {
            if (!activityFilter.Name.Equals(filterName, StringComparison.Ordinal))
            {
                return;
            }
            if (activityFilter.Relation != Relation.EqualTo)
            {
                throw ExceptionFactory.InvalidFilterOperatorEx(filterName, Relation.EqualTo);
            }

            AddStringFilter(activityFilter, filterName, queryPropertyName, targetObject, targetType, csvValue);
        }

        /// <summary>
        /// The relation only decides whether the criterion is accepted; the value is then stored
        /// exactly as for EqualTo.
        /// </summary>
        protected void AddContainsFilter(IFilterCriteria activityFilter, string filterName, string queryPropertyName, object targetObject, Type targetType, bool csvValue = false)
        {
            if (!activityFilter.Name.Equals(filterName, StringComparison.Ordinal))
            {
                return;
            }
            if (activityFilter.Relation != Relation.Contains)
            {
                throw ExceptionFactory.InvalidFilterOperatorEx(filterName, Relation.Contains);
            }

            AddStringFilter(activityFilter, filterName, queryPropertyName, targetObject, targetType, csvValue);
        }

        /// <summary>
        /// Does not check the name itself, so callers must gate on it; any relation other than
        /// EqualTo or Contains throws an error listing both.
        /// </summary>
        protected void AddStringFilter(IFilterCriteria activityFilter, string filterName, string queryPropertyName, object targetObject, Type targetType, bool csvValue = false)
        {
            switch (activityFilter.Relation)
            {
                case Relation.EqualTo:
                case Relation.Contains:
                    var propertyInfo = GetPropertyInfo(queryPropertyName, targetType);
                    SetQueryPropertyValue(activityFilter, targetObject, propertyInfo, csvValue);
                    break;

                default:
                    throw ExceptionFactory.InvalidFilterOperatorEx(filterName, Relation.EqualTo, Relation.Contains);
            }
        }

        /// <summary>
        /// Applies an After or Before filter to a DateTimeRange property: After sets the start of
        /// the range and Before its end, so one of each on the same name make one range. The filter
        /// value is read as UTC.
        /// </summary>
        protected static void AddDatetimeFilter(IFilterCriteria activityFilter, string filterName, string queryPropertyName, object targetObject, Type targetType)
        {
            if (!activityFilter.Name.Equals(filterName, StringComparison.Ordinal))
            {
                return;
            }
            if (activityFilter.Relation != Relation.After && activityFilter.Relation != Relation.Before)
            {
                throw ExceptionFactory.InvalidFilterOperatorEx(filterName, Relation.After, Relation.Before);
            }
            // The relation is validated before this check, so a wrong relation throws even when
            // the value is empty, while an empty value with a valid relation leaves the range
            // untouched.
            if (activityFilter.Value == null || activityFilter.Value.AsString().IsNullOrEmpty())
            {
                return;
            }

            var propertyInfo = GetPropertyInfo(queryPropertyName, targetType);
            // An existing range is reused so that a second criterion fills its other end; a
            // property that is not a DateTimeRange makes this cast throw.
            var range = (DateTimeRange)propertyInfo.GetValue(targetObject) ?? new DateTimeRange();
            // SpecifyKind relabels the value without shifting it; for example, one second past
            // midnight on the Unix epoch day becomes 1000.
            var time = new DateTimeOffset(DateTime.SpecifyKind(activityFilter.Value.AsDateTime(), DateTimeKind.Utc)).ToUnixTimeMilliseconds();
            if (activityFilter.Relation == Relation.After)
            {
                range.StartTime = time;
            }
            else
            {
                range.EndTime = time;
            }
            propertyInfo.SetValue(targetObject, range);
        }

        /// <summary>
        /// Always replaces the property with a new range; both ends are converted from the UTC
        /// instant of each offset, so the offsets are taken into account.
        /// </summary>
        protected static void AddDatetimeFilterRange(string filterName, string queryPropertyName, object targetObject, Type targetType, DateTimeOffset startTime, DateTimeOffset endTime)
        {
            var dateTimeRange = new DateTimeRange
            {
                StartTime = startTime.ToUnixTimeMilliseconds(),
                EndTime = endTime.ToUnixTimeMilliseconds()
            };
            GetPropertyInfo(queryPropertyName, targetType).SetValue(targetObject, dateTimeRange);
        }

        /// <summary>
        /// Looks up a public property by its exact, case-sensitive name; the nameof arguments in
        /// the builders keep names in step with the query classes.
        /// </summary>
        protected static PropertyInfo GetPropertyInfo(string name, Type type)
        {
            var propertyInfo = type.GetProperty(name);
            if (propertyInfo == null)
            {
                throw new ArgumentException($"Property '{name}' not found.");
            }
            if (!propertyInfo.CanWrite)
            {
                throw new InvalidOperationException($"Property '{name}' is read-only.");
            }

            return propertyInfo;
        }

        /// <summary>
        /// A null or empty filter value returns without touching the property, so blank criteria
        /// never create or clear anything.
        /// </summary>
        protected static void SetQueryPropertyValue(IFilterCriteria activityFilter, object targetObject, PropertyInfo propertyInfo, bool csvValue)
        {
            if (activityFilter.Value == null)
            {
                return;
            }

            // Extract the underlying type (handles nullable properties as well)
            var propertyType = Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType;

            var value = activityFilter.Value.AsString();
            if (value.IsNullOrEmpty())
            {
                return;
            }

            // Only a property of type List<T> takes the list path; arrays or other collection
            // types fall through to the scalar branch.
            if (propertyType.IsGenericType && propertyType.GetGenericTypeDefinition() == typeof(List<>))
            {
                var propertyValue = propertyInfo.GetValue(targetObject);
                var innerType = propertyType.GetGenericArguments()[0];

                // If CSV is specified, split the values and convert them to a generic list
                if (csvValue)
                {
                    // For example, " a, ,b,," gives ["a","b"]: RemoveEmptyEntries drops the empty
                    // pieces and the Where drops pieces that were only spaces.
                    var stringValues = value.Split([','], StringSplitOptions.RemoveEmptyEntries)
                        .Select(s => s.Trim())
                        .Where(s => s.Length > 0)
                        .ToList();
                    // With nothing left after splitting, the property is not created, so it stays
                    // null if it was null.
                    if (stringValues.Count == 0)
                    {
                        return;
                    }

                    // The list is created lazily and stored before adding, so later criteria with
                    // the same name append to the same list.
                    if (propertyValue == null)
                    {
                        propertyValue = Activator.CreateInstance(typeof(List<>).MakeGenericType(innerType));
                        propertyInfo.SetValue(targetObject, propertyValue);
                    }

                    var addRange = propertyInfo.PropertyType.GetMethod("AddRange")
                        ?? throw new InvalidOperationException("Method 'AddRange' not found.");
                    // ConvertStrings returns a List of the element type, which AddRange accepts as
                    // its IEnumerable<T> argument; if the property is a List<string>, "a,b"
                    // followed by "c" ends as [a,b,c].
                    addRange.Invoke(propertyValue, [ConvertStrings(stringValues, innerType)]);
                    return;
                }

                if (propertyValue == null)
                {
                    propertyValue = Activator.CreateInstance(typeof(List<>).MakeGenericType(innerType));
                    propertyInfo.SetValue(targetObject, propertyValue);
                }

                var addValue = propertyInfo.PropertyType.GetMethod("Add")
                    ?? throw new InvalidOperationException("Method 'Add' not found.");
                // Without CSV the whole text becomes one element, converted by the runtime value
                // itself rather than by ConvertStringToType.
                var convertedValue = activityFilter.Value.As(innerType);
                addValue.Invoke(propertyValue, [convertedValue]);
            }
            else
            {
                var convertedValue = activityFilter.Value?.As(propertyType);
                if (convertedValue == null)
                {
                    return;
                }
                // Each matching criterion overwrites the previous one, so the last one wins.
                propertyInfo.SetValue(targetObject, convertedValue);
            }
        }

        private static IList ConvertStrings(List<string> strList, Type targetType)
        {
            if (strList == null)
            {
                throw new ArgumentNullException(nameof(strList));
            }
            if (targetType == null)
            {
                throw new ArgumentNullException(nameof(targetType));
            }

            // Builds a list typed to the element type; IList.Add throws if a converted item cannot
            // be stored in it.
            var converted = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(targetType));

            foreach (var str in strList)
            {
                converted.Add(ConvertStringToType(str, targetType));
            }

            return converted;
        }

        /// <summary>
        /// Uses the type's TypeDescriptor converter with the invariant culture, so "1.5" reads as
        /// one and a half for double whatever the thread culture; types without a string converter
        /// fall back to Convert.ChangeType.
        /// </summary>
        private static object ConvertStringToType(string str, Type targetType)
        {
            if (targetType == typeof(string))
            {
                return str;
            }

            var converter = TypeDescriptor.GetConverter(targetType);
            if (!converter.CanConvertFrom(typeof(string)))
            {
                return Convert.ChangeType(str, targetType);
            }

            return converter.ConvertFromInvariantString(str);
        }
    }

    /// <summary>
    /// Builds a ResourceQuery; _query is created with the builder, and Build fills and returns that
    /// same object each time it is called.
    /// </summary>
    public class ResourceQueryBuilder(IFilterCollection filters) : QueryBuilderBase(filters)
    {
        private readonly ResourceQuery _query = new ResourceQuery();

        public ResourceQuery Build()
        {
            // Each criterion is offered to all three helpers, and because the names differ it
            // matches at most one; Resource ID and Resource Type take EqualTo and split CSV, while
            // Resource Name takes Contains without splitting.
            foreach (var activityFilter in Filters)
            {
                AddEqualToFilter(activityFilter, "Resource ID", nameof(ResourceQuery.ResourceId), _query, typeof(ResourceQuery), csvValue: true);
                AddContainsFilter(activityFilter, "Resource Name", nameof(ResourceQuery.ResourceName), _query, typeof(ResourceQuery));
                AddEqualToFilter(activityFilter, "Resource Type", nameof(ResourceQuery.ResourceType), _query, typeof(ResourceQuery), csvValue: true);
            }
            return _query;
        }
    }

    /// <summary>
    /// Builds a UserQuery the same way; all three filters split CSV, including Username with
    /// Contains, so "a, b" adds two usernames.
    /// </summary>
    public class UserQueryBuilder(IFilterCollection filters) : QueryBuilderBase(filters)
    {
        private readonly UserQuery _query = new UserQuery();
        public UserQuery Build()
        {
            foreach (var activityFilter in Filters)
            {
                AddEqualToFilter(activityFilter, "User ID", nameof(UserQuery.UserId), _query, typeof(UserQuery), csvValue: true);
                AddContainsFilter(activityFilter, "Username", nameof(UserQuery.Username), _query, typeof(UserQuery), csvValue: true);
                AddEqualToFilter(activityFilter, "Role Name", nameof(UserQuery.RoleName), _query, typeof(UserQuery), csvValue: true);
            }
            return _query;
        }
    }
}
