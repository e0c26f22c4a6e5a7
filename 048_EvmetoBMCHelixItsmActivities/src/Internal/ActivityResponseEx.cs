namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    using System.Collections.Generic;
    using EnsureThat;
    using Evmeto.BMC.Helix.Itsm.Core;
    using Microsoft.SystemCenter.Orchestrator.Integration;

    /// <summary>
    /// Class IActivityResponseEx.
    /// </summary>
    public static class ActivityResponseEx
    {
        /// <summary>
        /// Publishes the entries to the Orchestrator task response
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="items">The items.</param>
        /// <returns>The number of items published</returns>
        public static int PublishEntries(
            this IActivityResponse source,
            IEnumerable<HelixEntry> items)
        {
            // The items are not checked, so a null sequence throws on enumeration instead of
            // through Ensure.
            Ensure.Any.IsNotNull(source, nameof(source));

            var result = 0;
            // The entries are published one at a time, so an exception partway through leaves the
            // earlier ones already published. The count returned covers only the entries that went
            // out.
            foreach (var item in items)
            {
                PublishEntry(source, item);
                result++;
            }

            return result;
        }

        /// <summary>
        /// Converts the specified item to a dictionary and publishes it to the Orchestrator task response
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="item">The item to publish.</param>
        public static void PublishEntry(
            this IActivityResponse source,
            HelixEntry item)
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            // A fresh dictionary per entry, so each call publishes one independent row of output
            // data.
            var dict = new Dictionary<string, object>();
            foreach (var name in item.PropertyNames)
            {
                // Indexer assignment means a duplicate name keeps the last value instead of
                // throwing.
                dict[name] = item[name];
            }

            // The cast selects the non-generic IDictionary overload of Publish.
            source.Publish((System.Collections.IDictionary)dict);
        }
    }
}
