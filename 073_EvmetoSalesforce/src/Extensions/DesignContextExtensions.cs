/*
 * Reads a discovery selection from the design context's properties. The result is null when any
 * listed dependency property reports a change, so a choice that depends on it falls back to its
 * default. The single-dependency and no-dependency overloads all end in the list form. A null or
 * empty single dependency means no dependency check. The OrDefault overloads replace a null or
 * empty selection with the given default.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Salesforce.Extensions
{
    public static class DesignContextExtensions
    {
        public static string GetSelection(this IDesignContext context, string name)
        {
            return GetSelection(context, name, (string)null);
        }

        public static string GetSelection(this IDesignContext context, string name, string dependency)
        {
            // An empty dependency name becomes a null list, which skips the change check.
            List<string> dependencies = !StringExtensions.IsNullOrEmpty(dependency)
                ? new List<string> { dependency }
                : null;

            return GetSelection(context, name, dependencies);
        }

        public static string GetSelection(this IDesignContext context, string name, IList<string> dependencies)
        {
            string selection = null;

            // For example, reading "Object Type" with dependency "Search By" gives null after
            // Search By changes. GetSelectionOrDefault then returns its default.
            if (dependencies == null || dependencies.All(prop => !context.HasPropertyChanged(prop)))
            {
                // The value is looked up by the selection's name in the context properties.
                selection = Evmeto.IntegrationModule.Common.Extensions.DictionaryExtensions.GetValueOrDefault(context.Properties, name);
            }

            return selection;
        }

        public static string GetSelectionOrDefault(this IDesignContext context, string name, string defaultValue)
        {
            string selection = GetSelection(context, name);
            // An empty string counts as no selection, so the default is used.
            if (!StringExtensions.IsNullOrEmpty(selection))
            {
                return selection;
            }

            return defaultValue;
        }

        public static string GetSelectionOrDefault(this IDesignContext context, string name, string dependency, string defaultValue)
        {
            string selection = GetSelection(context, name, dependency);
            if (!StringExtensions.IsNullOrEmpty(selection))
            {
                return selection;
            }

            return defaultValue;
        }

        public static string GetSelectionOrDefault(this IDesignContext context, string name, IList<string> dependencies, string defaultValue)
        {
            string selection = GetSelection(context, name, dependencies);
            if (!StringExtensions.IsNullOrEmpty(selection))
            {
                return selection;
            }

            return defaultValue;
        }
    }
}
