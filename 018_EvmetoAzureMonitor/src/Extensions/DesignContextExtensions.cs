using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Monitor.Extensions
{
    public static class DesignContextExtensions
    {
        /// <summary>
        /// If any of the dependencies are present in the context's changed properties, returns null,
        /// so the parameters with the specified name are built from scratch, not loaded.
        /// Otherwise, if no changed properties are present, loads the value from the context.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="name">Name of the context property with parameters whose value we need to get</param>
        public static string GetSelection(this IDesignContext context, string name)
        {
            // The cast picks the single-string overload; a bare null would be ambiguous between
            // the string and list overloads. A null dependency means the stored value is always
            // loaded.
            return context.GetSelection(name, (string)null);
        }

        public static string GetSelection(this IDesignContext context, string name, string dependency)
        {
            // A null or empty dependency name becomes a null list, so nothing is checked and the
            // stored value is read as is.
            var dependencies = dependency.IsNullOrEmpty() ? null : new List<string> { dependency };

            return context.GetSelection(name, dependencies);
        }

        public static string GetSelection(this IDesignContext context, string name, IList<string> dependencies)
        {
            string selected = null;

            // An empty list also loads the value, since All is true on no items. One changed
            // dependency is enough to drop the selection.
            if ((dependencies == null) || dependencies.All(prop => !context.HasPropertyChanged(prop)))
            {
                selected = context.Properties.GetValueOrDefault(name);
            }

            return selected;
        }

        public static string GetSelectionOrDefault(this IDesignContext context, string name, string defaultValue)
        {
            // An empty stored value counts as no selection, so the default is returned for both
            // null and empty.
            var selected = context.GetSelection(name);
            if (!selected.IsNullOrEmpty())
                return selected;

            return defaultValue;
        }

        public static string GetSelectionOrDefault(this IDesignContext context, string name, string dependency, string defaultValue)
        {
            var selected = context.GetSelection(name, dependency);
            if (!selected.IsNullOrEmpty())
                return selected;

            return defaultValue;
        }

        public static string GetSelectionOrDefault(this IDesignContext context, string name, IList<string> dependencies, string defaultValue)
        {
            var selected = context.GetSelection(name, dependencies);
            if (!selected.IsNullOrEmpty())
                return selected;

            return defaultValue;
        }
    }
}
