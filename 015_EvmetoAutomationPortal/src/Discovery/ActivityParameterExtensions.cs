/*
 * Lets a callback add options to an activity parameter through an option builder, running it at
 * once and returning the original builder for further chaining.
 */
using System;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.AutomationPortal.Discovery
{
    internal static class ActivityParameterExtensions
    {
        public static IActivityParameterBuilder WithOptions(this IActivityParameterBuilder source, Action<ActivityParameterOptionBuilder> optionsAction)
        {
            var builder = new ActivityParameterOptionBuilder(source);
            optionsAction(builder);
            return source;
        }
    }
}
