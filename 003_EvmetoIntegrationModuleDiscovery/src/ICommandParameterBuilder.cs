/*
 * Second half of the two-step binding. Each To method gives the parameter its source and returns
 * the activity builder for the next SetParameter, while UsingTag stays on this builder.
 */
namespace Evmeto.IntegrationModule.Discovery
{
    using System;

    public interface ICommandParameterBuilder
    {
        ICommandActivityBuilder ToConstantValue(object value);

        ICommandActivityBuilder ToPowerShellExpression(string expression);

        ICommandActivityBuilder ToParameter(string name);

        ICommandActivityBuilder ToParameter(string name, IFormatProvider formatProvider);

        ICommandActivityBuilder ToFilterExpression(IFormatProvider formatProvider);

        ICommandActivityBuilder ToHashTableExpression(IFormatProvider formatProvider);

        ICommandParameterBuilder UsingTag(string name);
    }
}
