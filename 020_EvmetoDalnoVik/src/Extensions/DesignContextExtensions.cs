/*
 * Reads a named property value from a design context, but yields null when any listed dependency
 * property has changed, so a selection tied to a changed input is dropped. The no-dependency and
 * single-dependency overloads both funnel into the list overload, and each OrDefault variant
 * substitutes its default when IsNullOrEmpty holds for that result.
 */
using System.Collections.Generic;
using System.Linq;

using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Extensions
{
    public static class DesignContextExtensions
    {
        public static string GetSelection(this IDesignContext context, string name)
        {
            // The cast picks the single-string overload, since a bare null would match both it and
            // the list overload.
            return GetSelection(context, name, (string)null);
        }

        public static string GetSelection(this IDesignContext context, string name, string dependency)
        {
            // A null or empty dependency becomes a null list, which skips the change check
            // entirely.
            List<string> dependencies = dependency.IsNullOrEmpty() ? null : new List<string> { dependency };
            return GetSelection(context, name, dependencies);
        }

        public static string GetSelection(this IDesignContext context, string name, IList<string> dependencies)
        {
            // Stays null when a dependency changed: with dependencies ["A","B"] and only "B"
            // changed, All is false and null is returned; an empty list always reads the value.
            string value = null;

            // If dependency changed, clear selection
            if (dependencies == null || dependencies.All(prop => !context.HasPropertyChanged(prop)))
            {
                value = context.Properties.GetValueOrDefault(name);
            }

            return value;
        }

        public static string GetSelectionOrDefault(this IDesignContext context, string name, string defaultValue)
        {
            // An empty stored value is treated like a missing one and replaced by the default.
            string value = GetSelection(context, name);
            if (!value.IsNullOrEmpty())
            {
                return value;
            }

            return defaultValue;
        }

        public static string GetSelectionOrDefault(this IDesignContext context, string name, string dependency, string defaultValue)
        {
            string value = GetSelection(context, name, dependency);
            if (!value.IsNullOrEmpty())
            {
                return value;
            }

            return defaultValue;
        }

        public static string GetSelectionOrDefault(this IDesignContext context, string name, IList<string> dependencies, string defaultValue)
        {
            string value = GetSelection(context, name, dependencies);
            if (!value.IsNullOrEmpty())
            {
                return value;
            }

            return defaultValue;
        }
    }
}
