using System;
using System.Linq;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// Extension methods related to SCORCH activity inputs.
    /// </summary>
    public static class ActivityInputExtensions
    {
        /// <summary>
        /// Sets a value indicating if the input should be password or secure protected.
        /// </summary>
        /// <param name="source">The source activity input.</param>
        /// <param name="value">The value indicating if the input should be password or secure protected.</param>
        /// <returns>A reference to the source activity input.</returns>
        public static IActivityInput PasswordProtect(this IActivityInput source, bool value)
        {
            // A false value leaves the input unchanged, so this call can add password protection
            // but never remove it.
            if (!value)
            {
                return source;
            }

            return source.PasswordProtect();
        }

        /// <summary>
        /// Sets a value indicating that the input is required.
        /// </summary>
        /// <param name="source">The source activity input.</param>
        /// <param name="value">The value indicating if the input is required.</param>
        /// <returns>A reference to the source activity input.</returns>
        public static IActivityInput IsRequired(this IActivityInput source, bool value = true)
        {
            // Inputs start out required, so only a false value needs a call, which marks the input
            // as not required.
            if (!value)
            {
                return source.NotRequired();
            }

            return source;
        }

        /// <summary>
        /// Sets a value indicating that the input is optional.
        /// </summary>
        /// <param name="source">The source activity input.</param>
        /// <param name="value">The value indicating if the input is optional.</param>
        /// <returns>A reference to the source activity input.</returns>
        public static IActivityInput IsOptional(this IActivityInput source, bool value = true)
        {
            // This is the mirror of IsRequired: true marks the input not required, and false
            // leaves it as it was.
            if (!value)
            {
                return source;
            }

            return source.NotRequired();
        }

        /// <summary>
        /// Sets a safe default value.
        /// </summary>
        /// <param name="source">The source activity input.</param>
        /// <param name="value">The safe default value.</param>
        /// <returns>A reference to the source activity input.</returns>
        public static IActivityInput WithSafeDefaultValue(this IActivityInput source, object value)
        {
            // A null default is skipped rather than passed on, so the input simply has no default
            // value.
            if (value == null)
            {
                return Ensure.Any.IsNotNull(source);
            }

            return Ensure.Any.IsNotNull(source).WithDefaultValue(value);
        }

        /// <summary>
        /// Sets the browser that is the most appropriate given the specified automation field.
        /// </summary>
        /// <param name="source">The source activity input.</param>
        /// <param name="field">The automation field.</param>
        /// <returns>A reference to the source activity input.</returns>
        public static IActivityInput WithFieldAppropriateBrowser(this IActivityInput source, AutomationField field)
        {
            // The source is checked here, but a null field fails at the switch with a
            // NullReferenceException.
            Ensure.Any.IsNotNull(source);
            switch (field.FieldType)
            {
                case FieldType.Date:
                case FieldType.DateTime:
                    return source.WithDateTimeBrowser();
                case FieldType.CheckBox:
                    return source.WithBooleanBrowser();
                case FieldType.ListSingleSelection:
                case FieldType.ListMultipleSelection:
                case FieldType.RadioButton:
                    // Fields with no list of values still get a list browser, just an empty one.
                    var values = field.Values?.Select(x => x.Value) ?? Enumerable.Empty<string>();
                    return source.WithListBrowser(values);
                // Any other field type is left as free text with no browser.
                default:
                    return source;
            }
        }

        /// <summary>
        /// Sets the browser that is the most appropriate given the specified automation field.
        /// </summary>
        /// <param name="source">The source activity input.</param>
        /// <param name="type">The source data type.</param>
        /// <returns>A reference to the source activity input.</returns>
        public static IActivityInput WithDataType(this IActivityInput source, Type type)
        {
            Ensure.Any.IsNotNull(source);
            Ensure.Any.IsNotNull(type);

            // Nullable types are unwrapped first, so DateTime? gets the same browser as DateTime.
            if (type.IsNullable())
            {
                type = Nullable.GetUnderlyingType(type);
            }

            if (type == typeof(DateTimeOffset) || type == typeof(DateTime))
            {
                return source.WithDateTimeBrowser();
            }

            if (type == typeof(bool))
            {
                return source.WithBooleanBrowser();
            }

            if (type.IsEnum)
            {
                return source.WithEnumBrowser(type);
            }

            // Types not matched above, such as strings and numbers, get no browser.
            return source;
        }
    }
}
