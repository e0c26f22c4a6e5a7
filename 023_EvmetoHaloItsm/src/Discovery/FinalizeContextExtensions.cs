/*
 * Helpers used while finalizing an activity. Two predicates report whether the finalize context
 * has any parameters or filters set. FinalizeActivity selects the command for a parameter set,
 * then walks the activity type's public instance properties. Only properties that are declared for
 * that set (or for all sets) and that carry SmartParameter are bound. The SmartParameter flags
 * decide how each one is bound: as a filter expression, as a hashtable of values, or directly to
 * the same-named input.
 */
using EnsureThat;
using System;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.HaloItsm.Discovery
{
    internal static class FinalizeContextExtensions
    {
        /// <summary>
        /// True when ListParametersThatAreSet yields at least one entry; a null source throws
        /// through Ensure instead.
        /// </summary>
        public static bool AnyParameterSet(this IFinalizeContext source)
        {
            return Ensure.Any
                .IsNotNull(source, nameof(source))
                .ListParametersThatAreSet()
                .Any();
        }

        public static bool AnyFiltersSet(this IFinalizeContext source)
        {
            return Ensure.Any
                .IsNotNull(source, nameof(source))
                .ListFiltersThatAreSet()
                .Any();
        }

        public static ICommandActivityBuilder FinalizeActivity<T>(this IFinalizeContext source, string parameterSetName = "Default", IFormatProvider? formatProvider = default)
        {
            return source.FinalizeActivity(typeof(T), parameterSetName, formatProvider);
        }

        public static ICommandActivityBuilder FinalizeActivity(this IFinalizeContext source, Type activityType, string parameterSetName = "Default", IFormatProvider? formatProvider = default)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            Ensure.Any.IsNotNull(activityType, nameof(activityType));

            var command = source.UseParameterSet(parameterSetName);
            // A property qualifies if its ParameterAttribute names either the requested set or the
            // all-sets marker, matched ordinally (case-sensitively).
            string[] targetParameterSets = { ParameterAttribute.AllParameterSets, parameterSetName };

            foreach (var property in activityType.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                // Only the first matching ParameterAttribute is used when a property declares
                // several.
                var parameterAttribute = property
                    .GetCustomAttributes<ParameterAttribute>()
                    .FirstOrDefault(x => targetParameterSets.Contains(x.ParameterSetName, StringComparer.Ordinal));

                if (parameterAttribute == null)
                    continue;

                var customAttribute = property.GetCustomAttribute<SmartParameter>();
                if (customAttribute == null)
                    continue;

                var parameterBuilder = command.SetParameter(property.Name);

                // The filter-expression flag wins over the value-expression flag. When the chosen
                // flag is set but nothing is set in the context, the parameter is still created by
                // SetParameter but is left without a binding.
                if (customAttribute.UseFilterExpression)
                {
                    if (source.AnyFiltersSet())
                        parameterBuilder.ToFilterExpression();
                }
                else if (customAttribute.UseValueExpression)
                {
                    if (source.AnyParameterSet())
                        parameterBuilder.ToHashTableExpression();
                }
                else if(formatProvider == null)
                {
                    parameterBuilder.ToParameter(property.Name);
                }
                else
                {
                    parameterBuilder.ToParameter(property.Name, formatProvider);
                }
            }

            return command;
        }
    }
}
