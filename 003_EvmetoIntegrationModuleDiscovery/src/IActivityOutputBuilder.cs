/*
 * Fluent description of an activity output; each setter returns the builder so calls chain.
 */
namespace Evmeto.IntegrationModule.Discovery
{
    using System;

    public interface IActivityOutputBuilder
    {
        IActivityOutputBuilder WithDataType(Type value);

        IActivityOutputBuilder WithDescription(string value);

        IActivityOutputBuilder WithDisplayName(string value);
    }
}
