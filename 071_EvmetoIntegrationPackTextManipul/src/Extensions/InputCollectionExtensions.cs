/*
 * Typed readers for Orchestrator input collections. A value counts as present only when its name
 * exists and its string form is non-empty; otherwise the readers give the type default, a supplied
 * fallback, null or false. Conversion goes through the runtime value's As<T>, and any conversion
 * error is rethrown as InvalidActivityException naming the input.
 */
using System;
using Evmeto.IntegrationPack.TextManipulation.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Extensions
{
    public static class InputCollectionExtensions
    {
        public static string GetString(this IInputCollection inputs, string name)
        {
            return inputs.GetValue<string>(name);
        }

        public static string GetString(this IInputCollection inputs, string name, string defaultValue)
        {
            return inputs.GetValue(name, defaultValue);
        }

        public static int GetInt(this IInputCollection inputs, string name)
        {
            return inputs.GetValue<int>(name);
        }

        public static bool GetBool(this IInputCollection inputs, string name)
        {
            return inputs.GetValue<bool>(name);
        }

        /// <summary>
        /// Contains guards the indexer, and the empty check makes an entered-but-blank value count
        /// as absent.
        /// </summary>
        public static bool IsPresentAndNotEmpty(this IInputCollection inputs, string name)
        {
            return inputs.Contains(name) && !string.IsNullOrEmpty(inputs[name].AsString());
        }
        
        /// <summary>
        /// Returns null rather than 0 for a missing input, so callers can tell an unset value from
        /// an entered 0.
        /// </summary>
        public static int? GetOptionalInt(this IInputCollection inputs, string name)
        {
            return inputs.Contains(name) && !string.IsNullOrEmpty(inputs[name].AsString())
                ? inputs.GetValue<int>(name)
                : (int?)null;
        }

        /// <summary>
        /// e.g. GetValue&lt;int&gt; gives 0 for a blank input and throws for "abc", with the
        /// conversion message as details.
        /// </summary>
        public static T GetValue<T>(this IInputCollection inputs, string name)
        {
            try
            {
                return IsPresentAndNotEmpty(inputs, name)
                    ? inputs[name].As<T>()
                    : default(T);
            }
            catch (Exception e)
            {
                // Only the message of the caught exception is kept; it is not attached as inner
                // exception.
                throw ExceptionFactory.InvalidInputException(name, e.Message);
            }
        }

        /// <summary>
        /// Same as above but a missing or blank input yields defaultValue, e.g. GetValue("Case
        /// sensitive", true) gives true.
        /// </summary>
        public static T GetValue<T>(this IInputCollection inputs, string name, T defaultValue)
        {
            try
            {
                return IsPresentAndNotEmpty(inputs, name)
                    ? inputs[name].As<T>()
                    : defaultValue;
            }
            catch (Exception e)
            {
                throw ExceptionFactory.InvalidInputException(name, e.Message);
            }
        }

        /// <summary>
        /// Returns false only for an absent or blank input; a present value that fails to convert
        /// throws instead of returning false.
        /// </summary>
        public static bool TryGetValue<T>(this IInputCollection inputs, string name, out T value)
        {
            if (IsPresentAndNotEmpty(inputs, name))
            {
                try
                {
                    value = inputs[name].As<T>();
                    return true;
                }
                catch (Exception e)
                {
                    throw ExceptionFactory.InvalidInputException(name, e.Message);
                }
            }

            value = default(T);
            return false;
        }
    }
}
