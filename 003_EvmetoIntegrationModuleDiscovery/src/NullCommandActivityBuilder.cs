/*
 * No-op implementation of the command binding pair: every call is accepted and discarded.
 * SetParameter hands out the shared nested parameter builder. Its To methods return the shared
 * outer instance and its UsingTag returns itself, so any chain of calls runs without allocating or
 * recording anything.
 */
namespace Evmeto.IntegrationModule.Discovery
{
    using System;

    public sealed class NullCommandActivityBuilder : ICommandActivityBuilder
    {
        /// <summary>
        /// Single shared instance; the class holds no state, so one object serves all callers.
        /// </summary>
        public static readonly ICommandActivityBuilder Instance = new NullCommandActivityBuilder();

        public ICommandParameterBuilder SetParameter(string name)
        {
            return NullCommandParameterBuilder.Instance;
        }

        /// <summary>
        /// Private, so callers only ever reach it through SetParameter.
        /// </summary>
        private class NullCommandParameterBuilder : ICommandParameterBuilder
        {
            public static readonly ICommandParameterBuilder Instance = new NullCommandParameterBuilder();

            public ICommandActivityBuilder ToConstantValue(object value)
            {
                return NullCommandActivityBuilder.Instance;
            }

            public ICommandActivityBuilder ToPowerShellExpression(string expression)
            {
                return NullCommandActivityBuilder.Instance;
            }

            public ICommandActivityBuilder ToParameter(string name)
            {
                return NullCommandActivityBuilder.Instance;
            }

            public ICommandActivityBuilder ToParameter(string name, IFormatProvider formatProvider)
            {
                return NullCommandActivityBuilder.Instance;
            }

            public ICommandActivityBuilder ToFilterExpression(IFormatProvider formatProvider)
            {
                return NullCommandActivityBuilder.Instance;
            }

            public ICommandActivityBuilder ToHashTableExpression(IFormatProvider formatProvider)
            {
                return NullCommandActivityBuilder.Instance;
            }

            /// <summary>
            /// Returns this so the chain stays on the parameter side, matching the interface's
            /// return type.
            /// </summary>
            public ICommandParameterBuilder UsingTag(string name)
            {
                return this;
            }
        }
    }
}
