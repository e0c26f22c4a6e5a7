/*
 * Keeps only the items whose named properties satisfy every given filter criterion, reading each
 * property through ActivityData.GetPropertyValue.
 */
namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command
{
    using System.Collections.Generic;
    using Activities.ActivityData;
    using Microsoft.SystemCenter.Orchestrator.Integration;

    public class PostFilter
    {
        public static ICollection<T> Filter<T>(
            ICollection<T> inputs,
            ICollection<IFilterCriteria> postFilters)
        {
            // With null or empty inputs, or with no filters, the same collection object is
            // returned unfiltered, so null in gives null out.
            if ((null == inputs) || (0 == inputs.Count))
                return inputs;

            if ((null == postFilters) || (0 == postFilters.Count))
                return inputs;

            var result = new List<T>();
            foreach (var input in inputs)
            {
                var problemFound = false;
                // Stops at the first filter that fails, so with two filters an item matching only
                // the first is dropped; kept items stay in input order.
                foreach (var filter in postFilters)
                {
                    var value = ActivityData.GetPropertyValue<T>(input, filter.Name);
                    if (filter.Matches(value))
                        continue;

                    problemFound = true;
                    break;
                }
                if (!problemFound)
                {
                    result.Add(input);
                }
            }
            return result;
        }
    }
}
