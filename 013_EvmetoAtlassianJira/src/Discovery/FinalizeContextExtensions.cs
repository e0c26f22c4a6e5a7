/*
 * Binds a command's properties into the activity for one parameter set. It switches the context to
 * that set, then reflects over the command type's public properties and sets each one that belongs
 * to the set and carries ActivityInputAttribute. It returns the builder that UseParameterSet gave.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using System;
using System.Linq;
using System.Management.Automation;
using System.Reflection;

namespace Evmeto.Atlassian.Jira.Discovery
{
    internal static class FinalizeContextExtensions
    {
        /// <summary>
        /// Finalize the using parameter set.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="commandType">Type of the command.</param>
        /// <param name="parameterSetName">Name of the parameter set.</param>
        public static ICommandActivityBuilder FinalizeUsingParameterSet(this IFinalizeContext source, Type commandType, string parameterSetName)
        {
            var activityBuilder = source.UseParameterSet(parameterSetName);
            foreach (var prop in commandType.GetProperties())
            {
                // A property belongs when any of its Parameter attributes names this set or all
                // sets, compared ordinally, so the case must match exactly.
                var targetParameterSets = new[] { ParameterAttribute.AllParameterSets, parameterSetName };
                var parameterSetAttribute = prop.GetCustomAttributes<ParameterAttribute>()
                    .FirstOrDefault(x => targetParameterSets.Contains(x.ParameterSetName, StringComparer.Ordinal));

                if (parameterSetAttribute != null)
                {
                    var inputAttribute = prop.GetCustomAttribute<ActivityInputAttribute>();
                    if (inputAttribute != null)
                    {
                        var builder = activityBuilder.SetParameter(prop.Name);
                        // The filter flag is checked first. Either expression is applied only when
                        // at least one filter or parameter has been set; otherwise this parameter
                        // gets no source here.
                        if (inputAttribute.UseFilterExpression)
                        {
                            if (source.ListFiltersThatAreSet().Any())
                            {
                                builder.ToFilterExpression();
                            }
                        }
                        else if (inputAttribute.UseValueExpression)
                        {
                            if (source.ListParametersThatAreSet().Any())
                            {
                                builder.ToHashTableExpression();
                            }
                        }
                        else
                        {
                            // Plain inputs map to the activity parameter of the same name.
                            builder.ToParameter(prop.Name);
                        }
                    }
                }
            }

            return activityBuilder;
        }
    }
}
