/*
 * The base for activity data classes. It defines the filter relation sets for string, numeric,
 * date-time and boolean values. It also provides reflection helpers that map a property's display
 * name, taken from its ActivityOutput attribute, to its CLR name, type or value. The display-name
 * lookups scan the public instance properties of T and throw when nothing matches, so callers
 * never receive null from them.
 */
using System;
using System.Reflection;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.NagiosXi.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData
{
    public abstract class ActivityData
    {
        public const Relation StringFilterRelations = Relation.EqualTo |
                                                      Relation.NotEqualTo |
                                                      Relation.StartsWith |
                                                      Relation.EndsWith |
                                                      Relation.Contains |
                                                      Relation.Matches;

        public const Relation NumericFilterRelations = Relation.EqualTo |
                                                       Relation.NotEqualTo |
                                                       Relation.GreaterThan |
                                                       Relation.GreaterThanOrEqualTo |
                                                       Relation.LessThan |
                                                       Relation.LessThanOrEqualTo;

        /// <summary>
        /// Date-time filters offer exactly the same relations as numeric filters, but the two sets
        /// are kept as separate constants.
        /// </summary>
        public const Relation DateTimeFilterRelations = Relation.EqualTo |
                                                        Relation.NotEqualTo |
                                                        Relation.GreaterThan |
                                                        Relation.GreaterThanOrEqualTo |
                                                        Relation.LessThan |
                                                        Relation.LessThanOrEqualTo;

        public const Relation BooleanFilterRelations = Relation.EqualTo | Relation.NotEqualTo;

        /// <summary>
        /// Looks up the CLR property name, not the display name, and returns null instead of
        /// throwing when no public instance property has that name.
        /// </summary>
        public static PropertyInfo GetProperty<T>(string internalName)
        {
            return typeof(T).GetProperty(internalName, BindingFlags.Instance | BindingFlags.Public);
        }

        public static void SetPropertyValue(object obj, PropertyInfo property, object value)
        {
            // A read-only property is skipped silently, so the object stays unchanged and no error
            // is raised.
            if (property.CanWrite) property.SetValue(obj, value, null);
        }

        public static string GetInternalName<T>(string displayName)
        {
            var property = GetPropertyByAttributeName<T>(displayName);

            if (property == null) throw ExceptionFactory.InvalidDisplayName(displayName, typeof(T).Name);

            return property.Name;
        }

        public static Type GetPropertyType<T>(string displayName)
        {
            var property = GetPropertyByAttributeName<T>(displayName);

            if (property == null) throw ExceptionFactory.InvalidDisplayName(displayName, typeof(T).Name);

            return property.PropertyType;
        }

        /// <summary>
        /// The property is resolved on T and then read from obj, so obj must be a T or a subtype of
        /// it. For example, GetPropertyValue&lt;NagiosHost&gt;(host, "Host Name") returns
        /// host.host_name.
        /// </summary>
        public static object GetPropertyValue<T>(object obj, string displayName)
        {
            var property = GetPropertyByAttributeName<T>(displayName);

            if (property == null) throw ExceptionFactory.InvalidDisplayName(displayName, typeof(T).Name);

            return property.GetValue(obj, null);
        }

        /// <summary>
        /// The attribute's Name must match exactly and case-sensitively, so "host name" does not
        /// find "Host Name". The first property in reflection order wins. A property without an
        /// ActivityOutput attribute can never be found.
        /// </summary>
        private static PropertyInfo GetPropertyByAttributeName<T>(string activityOutputAttrName)
        {
            var properties = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var propertyInfo in properties)
            {
                var outputAttribute = ReflectionExtensions.GetCustomAttribute<ActivityOutputAttribute>(propertyInfo);
                if (outputAttribute != null && outputAttribute.Name == activityOutputAttrName) return propertyInfo;
            }
            return null;
        }
    }
}
