/*
 * Extension methods that fill an activity parameter's option list, either from form fields or from
 * an integer-keyed dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.BMC.Helix.Itsm.Discovery.Internal
{
    public static class ActivityParameterBuilderEx
    {
        public static IActivityParameterBuilder WithFieldOptions(this IActivityParameterBuilder source, IEnumerable<HelixField> fields, System.Func<HelixField, string> displayNameSelector)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            Ensure.Any.IsNotNull(fields, nameof(fields));

            // Sorted by the displayed text, so a field labelled "Assignee" is listed before one
            // labelled "Status". The stored option value stays field.Name.
            foreach (var field in fields.OrderBy(displayNameSelector))
            {
                source.WithOption(field.Name).WithDisplayName(displayNameSelector(field));
            }

            return source;
        }

        public static IActivityParameterBuilder WithEnumOptions(this IActivityParameterBuilder source, IDictionary<int, string> values)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            Ensure.Any.IsNotNull(values, nameof(values));

            // Options appear in the dictionary's enumeration order. Each key is the stored value,
            // and each value is the text shown.
            foreach (var (key, value) in values)
            {
                source.WithOption(key).WithDisplayName(value);
            }

            return source;
        }
    }
}
