/*
 * Registers an activity's outputs and parameters on a design context by reflecting over public
 * instance properties. DesignUsingParameterSet first adds outputs, then parameters, and returns
 * the same context so calls can be chained. Outputs come from [SmartOutput] properties of the type
 * named by the activity's OutputTypeAttribute. Parameters come from properties that have both a
 * matching [Parameter] and a [SmartParameter] without filter or value expressions. Nullable
 * wrappers are removed before a data type is assigned. For parameters, arrays are also reduced to
 * their element type.
 */
using Evmeto.HaloItsm.Core.Discovery;
using Evmeto.IntegrationModule.Discovery;
using System;
using System.Linq;
using System.Management.Automation;
using System.Reflection;

namespace Evmeto.HaloItsm.Discovery
{
    internal static class DesignContextExtensions
    {
        public static IDesignContext AddOutputFor<T>(this IDesignContext context)
        {
            return AddOutputFor(context, typeof(T));
        }

        public static IDesignContext AddOutputFor(this IDesignContext source, Type outputType)
        {
            // Only public instance properties are considered, so static or non-public properties
            // never become outputs.
            foreach (PropertyInfo prop in outputType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                // Skip properties without a smart output
                if (prop.GetCustomAttribute<SmartOutputAttribute>() is not SmartOutputAttribute attr)
                {
                    continue;
                }

                // A property typed int? is registered as an int output, because the underlying
                // type replaces the Nullable wrapper.
                var propertyType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                // A missing Hint becomes an empty description, and the property name serves as
                // both the output key and its display name.
                source.AddOutput(prop.Name)
                      .WithDataType(propertyType)
                      .WithDescription(attr.Hint ?? string.Empty)
                      .WithDisplayName(prop.Name);
            }

            return source;
        }

        /// <summary>
        /// Designs a parameter set based on a nominated activity type.
        /// </summary>
        /// <typeparam name="T">The type of activity.</typeparam>
        /// <param name="source">The target object.</param>
        /// <param name="parameterSetName">The name of the parameter set that the parameter belongs to.</param>
        /// <returns>The original object.</returns>
        public static IDesignContext DesignUsingParameterSet<T>(this IDesignContext source, string parameterSetName)
        {
            return DesignUsingParameterSet(source, typeof(T), parameterSetName);
        }
        public static IDesignContext DesignUsingDefaultParameterSet(this IDesignContext source, Type activityType)
        {
            return DesignUsingParameterSet(source, activityType, "Default");
        }

        /// <summary>
        /// Outputs are designed before parameters, and both steps add to the same context instance
        /// that is returned.
        /// </summary>
        public static IDesignContext DesignUsingParameterSet(this IDesignContext source, Type activityType, string parameterSetName)
        {
            DesignSmartOutputs(source, activityType);

            DesignSmartParameters(source, activityType, parameterSetName);

            return source;
        }

        private static void DesignSmartParameters(IDesignContext source, Type activityType, string parameterSetName)
        {
            foreach (PropertyInfo prop in activityType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                // Parameters declared for all parameter sets count as well as those of the named
                // set. The comparison is ordinal, so "default" would not match "Default".
                var targetParameterSets = new[] { ParameterAttribute.AllParameterSets, parameterSetName };

                // When several [Parameter] attributes match, the first one found decides whether
                // the parameter is mandatory.
                var parameterAttribute = prop.GetCustomAttributes<ParameterAttribute>()
                                             .FirstOrDefault(x => targetParameterSets.Contains(x.ParameterSetName, StringComparer.Ordinal));

                // Skip properties that are not parameters of this set
                if (parameterAttribute is null)
                {
                    continue;
                }

                var attr = prop.GetCustomAttribute<SmartParameter>();

                // Skip fields that don't have attributes
                if (attr is null || attr.UseFilterExpression || attr.UseValueExpression)
                {
                    continue;
                }

                var parameterType = GetParameterType(prop.PropertyType);

                source.AddParameter(prop.Name)
                      .WithDisplayName(prop.Name)
                      .IsMandatory(parameterAttribute?.Mandatory ?? false)
                      .WithDataType(Nullable.GetUnderlyingType(parameterType) ?? parameterType);
            }
        }

        /// <summary>
        /// Designs the outputs based on a nominated activity type.
        /// </summary>
        /// <typeparam name="T">The type of activity.</typeparam>
        /// <param name="source">The target object.</param>
        /// <returns>The original object.</returns>
        public static IDesignContext DesignSmartOutputs<T>(this IDesignContext source)
        {
            return DesignSmartOutputs(source, typeof(T));
        }

        public static IDesignContext DesignSmartOutputs(this IDesignContext source, Type activityType)
        {
            // An activity type without an OutputTypeAttribute gets no outputs, and the context is
            // returned unchanged.
            var outputTypeAttribute = activityType.GetCustomAttribute<OutputTypeAttribute>();

            if (outputTypeAttribute is null)
            {
                return source;
            }

            // Only the first declared output type is used. If that entry names its type only by
            // string, Type may be null.
            var psObjectOutput = outputTypeAttribute.Type.FirstOrDefault()?.Type;

            // A PSObject output has no declared properties to describe, so nothing is added for
            // it.
            if (psObjectOutput is null || typeof(System.Management.Automation.PSObject) == psObjectOutput)
            {
                return source;
            }

            return AddOutputFor(source, psObjectOutput);
        }

        private static Type GetParameterType(Type propertyType)
        {
            // Remove nullability for parameters
            propertyType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;

            // For example, string[] becomes string. A non-array type has no element type, so it is
            // returned as is.
            return propertyType.GetElementType() ?? propertyType;
        }
    }
}
