/*
 * Fluent builder for an activity filter. Each setter returns the builder so calls chain, and
 * WithOperators takes a FilterOperator mask of allowed operators.
 */
namespace Evmeto.IntegrationModule.Discovery
{
    using System;
    using System.Collections.Generic;

    public interface IActivityFilterBuilder
    {
        IActivityFilterBuilder WithDataType(Type type);

        IActivityFilterBuilder WithDisplayName(string value);

        IActivityFilterBuilder WithIgnoreCase();

        IActivityFilterBuilder WithOperators(FilterOperator value);

        /// <summary>
        /// Returns an IOptionBuilder rather than this builder, so the chain moves on to that
        /// option.
        /// </summary>
        IOptionBuilder WithOption(object value);

        IActivityFilterBuilder WithOptions(params object[] values);

        IActivityFilterBuilder WithOptions(IEnumerable<object> values);

        [Obsolete]
        IActivityFilterBuilder WithValues(IEnumerable<object> values);
    }
}
