/*
 * Base class for the Orchestrator activity-data wrappers. It holds the filter relation sets shared
 * by its subclasses and a reflection lookup that maps a published display name back to the
 * internal name and type recorded by InternalAttribute. Both public lookups scan the type's public
 * instance properties for an ActivityOutput name equal to the given text, then read that
 * property's InternalAttribute. An unknown display name raises a RunbookException.
 */
using System;
using System.Globalization;
using System.Reflection;
using Evmeto.Common.Integration.Exception;
using Microsoft.SystemCenter.Orchestrator.Integration;
// ReSharper disable UnusedMember.Local

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData
{
    public abstract class ActivityData
    {
        protected const Relation StringListRelations = (Relation)24576;

        protected const Relation BoolRelations = (Relation.Equals | Relation.NotEquals);

        /// <summary>
        /// These three sets allow only equal and not equal. ComputeResourceAd also applies
        /// IdRelations to its numeric summary filters, so those filters offer no range comparisons.
        /// </summary>
        protected const Relation IdRelations = (Relation.Equals | Relation.NotEquals);

        protected const Relation VsphereNumberRelations = (Relation.Equals | Relation.NotEquals);

        protected const Relation VsphereStringRelations = (Relation)31238;
        #region internal attributes
        /// <summary>
        /// For example, GetInternalType&lt;ComputeResourceAd&gt;("Effective CPU (MHz)") returns
        /// typeof(int). The matched property is expected to carry InternalAttribute as well as
        /// ActivityOutput.
        /// </summary>
        public static Type GetInternalType<T>(string displayName)
        {
            var prop = GetProp(displayName, typeof(T));
            if (prop == null)
            {
                throw InvalidDisplayName(displayName, typeof(T).Name);
            }

            var attribute = prop.GetCustomAttribute<InternalAttribute>();
            return attribute.Type;
        }

        /// <summary>
        /// For example, GetInternalName&lt;ComputeResourceAd&gt;("Effective CPU (MHz)") returns
        /// "Summary.EffectiveCpu", the dotted path recorded on that property.
        /// </summary>
        public static string GetInternalName<T>(string displayName)
        {
            var prop = GetProp(displayName, typeof(T));
            if (prop == null)
            {
                throw InvalidDisplayName(displayName, typeof(T).Name);
            }

            var attribute = prop.GetCustomAttribute<InternalAttribute>();
            return attribute.Name;
        }

        private static PropertyInfo GetProp(string displayName, Type type)
        {
            var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var prop in properties)
            {
                var attr = prop.GetCustomAttribute<ActivityOutputAttribute>();
                // The match is exact and case-sensitive string equality, and the first matching
                // property in reflection order wins.
                if (attr != null && attr.Name == displayName) { return prop; }
            }
            return null;
        }

        /// <summary>
        /// It returns the exception so that each caller throws it itself. The message uses the
        /// invariant culture, so it reads the same under any locale.
        /// </summary>
        private static Exception InvalidDisplayName(string displayName, string className)
        {
            return new RunbookException(string.Format(CultureInfo.InvariantCulture, "Invalid display name '{0}' specified for {1}.", displayName, className));
        }

        #endregion
    }
}
