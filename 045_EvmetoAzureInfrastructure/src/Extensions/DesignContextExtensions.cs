/*
 * Extension methods for reading a selection from an IDesignContext while honoring dependencies. A
 * stored value is returned only when none of the named dependency properties changed in this pass,
 * so a choice based on an older upstream selection reads as empty. The OrDefault variants
 * substitute a fallback for a null or empty selection.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Extensions
{
    public static class DesignContextExtensions
    {
        public static string GetSelection(this IDesignContext context, string name)
        {
            // The string cast picks the single-dependency overload, since a bare null would be
            // ambiguous with the IList overload.
            return context.GetSelection(name, (string) null);
        }

        public static string GetSelection(this IDesignContext context, string name, string dependency)
        {
            // A null or empty dependency becomes a null list, which means the selection is read
            // unconditionally.
            List<string> dependencies = !dependency.IsNullOrEmpty() ? new List<string> {dependency} : null;
            return context.GetSelection(name, dependencies);
        }

        public static string GetSelection(this IDesignContext context, string name, IList<string> dependencies)
        {
            string value = null;

            // For example, "Resource Group" with dependency "Location": if Location changed, this
            // returns null, so the old group is not reused.
            if (dependencies == null || dependencies.All(prop => !context.HasPropertyChanged(prop)))
            {
                value = context.Properties.GetValueOrDefault(name);
            }

            return value;
        }

        public static string GetSelectionOrDefault(this IDesignContext context, string name, string defaultValue)
        {
            var selectedValue = context.GetSelection(name);

            // An empty stored selection is treated like a missing one and replaced by
            // defaultValue.
            return !selectedValue.IsNullOrEmpty() ? selectedValue : defaultValue;
        }

        public static string GetSelectionOrDefault(this IDesignContext context, string name, string dependency,
            string defaultValue)
        {
            var selectedValue = context.GetSelection(name, dependency);

            return !selectedValue.IsNullOrEmpty() ? selectedValue : defaultValue;
        }

        public static string GetSelectionOrDefault(this IDesignContext context, string name,
            IList<string> dependencies, string defaultValue)
        {
            var selectedValue = context.GetSelection(name, dependencies);

            return !selectedValue.IsNullOrEmpty() ? selectedValue : defaultValue;
        }
    }
}
