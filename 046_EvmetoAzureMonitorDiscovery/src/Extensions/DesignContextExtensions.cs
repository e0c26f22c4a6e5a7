/*
 * Reads a designer's stored property selections from an IDesignContext, and can discard one when a
 * property it depends on has just changed. When nothing usable remains, it falls back to a
 * default. The single-dependency and no-dependency overloads feed into the list overload, and each
 * OrDefault variant calls the matching GetSelection.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Discovery;
using static Evmeto.IntegrationModule.Common.Extensions.DictionaryExtensions;
using static Evmeto.IntegrationModule.Common.Extensions.ObjectExtensions;
using static Evmeto.IntegrationModule.Common.Extensions.StringExtensions;

namespace Evmeto.Azure.Monitor.Discovery.Extensions
{
    public static class DesignContextExtensions
    {
        public static string GetSelection(this IDesignContext context, string name)
        {
            return GetSelection(context, name, (string) null);
        }

        public static string GetSelection(this IDesignContext context, string name, string dependency)
        {
            var dependencies = dependency.IsNullOrEmpty() ? null : new List<string> { dependency };

            return GetSelection(context, name, dependencies);
        }

        /// <summary>
        /// Returns the stored value only if dependencies is null or none of them reports a change;
        /// an empty list also passes, since All is true on no elements. For example, if "Search By"
        /// is a dependency and has just changed, the result is null and the caller's default is
        /// used.
        /// </summary>
        public static string GetSelection(this IDesignContext context, string name, IList<string> dependencies)
        {
            string value = null;
            if (dependencies == null || dependencies.All(prop => !context.HasPropertyChanged(prop)))
            {
                value = context.Properties.GetValueOrDefault(name);
            }

            return value;
        }
        
        public static string GetSelectionOrDefault(this IDesignContext context, string name, string defaultValue)
        {
            var selection = context.GetSelection(name);
            return selection.IsNullOrEmpty() ? defaultValue : selection;
        }

        public static string GetSelectionOrDefault(this IDesignContext context, string name, string dependency, string defaultValue)
        {
            var selection = context.GetSelection(name, dependency);
            return selection.IsNullOrEmpty() ? defaultValue : selection;
        }
        
        public static string GetSelectionOrDefault(this IDesignContext context, string name, IList<string> dependencies, string defaultValue)
        {
            var selection = context.GetSelection(name, dependencies);
            return selection.IsNullOrEmpty() ? defaultValue : selection;
        }
    }
}
