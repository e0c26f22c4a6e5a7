/*
 * Reads a named selection from a design context's properties, returning null when any listed
 * dependency property has changed. The name-only and single-dependency overloads both feed the
 * list overload, and the OrDefault variants wrap them to swap in a default for null or empty
 * results.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Vmware.Vsphere.Extensions
{
    public static class DesignContextExtensions
    {
        public static string GetSelection(this IDesignContext context, string name)
        {
            // The string cast picks the single-dependency overload over the list one, and a null
            // dependency means no check.
            return context.GetSelection(name, (string)null);
        }

        public static string GetSelection(this IDesignContext context, string name, string dependency)
        {
            // A null or empty dependency becomes a null list, which skips the change check
            // entirely.
            var dependencies = dependency.IsNullOrEmpty() ? null : new List<string> { dependency };
            return context.GetSelection(name, dependencies);
        }

        public static string GetSelection(this IDesignContext context, string name, IList<string> dependencies)
        {
            string value = null;
            // With dependencies ["host"] and host changed, value stays null even if name is set;
            // an empty list passes All and reads the value.
            if (dependencies == null || dependencies.All(prop => !context.HasPropertyChanged(prop)))
            {
                value = context.Properties.GetValueOrDefault(name);
            }

            return value;
        }

        public static string GetSelectionOrDefault(this IDesignContext context, string name, string defaultValue)
        {
            var selection = context.GetSelection(name);
            // An empty selection counts as missing, so the default is returned.
            if (!selection.IsNullOrEmpty())
            {
                return selection;
            }

            return defaultValue;
        }

        public static string GetSelectionOrDefault(this IDesignContext context, string name, string dependency, string defaultValue)
        {
            var selection = context.GetSelection(name, dependency);
            if (!selection.IsNullOrEmpty())
            {
                return selection;
            }

            return defaultValue;
        }

        public static string GetSelectionOrDefault(this IDesignContext context, string name, IList<string> dependencies, string defaultValue)
        {
            var selection = context.GetSelection(name, dependencies);
            if (!selection.IsNullOrEmpty())
            {
                return selection;
            }

            return defaultValue;
        }
    }
}
