namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    using System.Collections.Generic;
    using EnsureThat;
    using Microsoft.SystemCenter.Orchestrator.Integration;

    /// <summary>
    /// Class IInputCollectionExtensions.
    /// </summary>
    public static class InputCollectionExtensions
    {
        /// <summary>
        /// Returns the value of the Helix form input, or the legacy ARS input if the Helix one isn't there
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>Name of the form.</returns>
        public static string GetFormName(this IInputCollection source)
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            // The Helix input name wins. The older "Remedy Form" input is read only when it is
            // absent, so older runbooks keep working.
            return source.GetValueOrDefault<string>("Helix ITSM Form") 
                   ?? source.GetValueOrDefault<string>("Remedy Form");
        }

        /// <summary>
        /// Safes to dictionary.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>Dictionary&lt;System.String, IRuntimeValue&gt;.</returns>
        public static IDictionary<string, IRuntimeValue> SafeToDictionary(this IInputCollection source)
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            var result = new Dictionary<string, IRuntimeValue>();
            foreach (var key in source.Names)
            {
                // Indexer assignment gives last-wins on duplicate names, where Add would throw.
                result[key] = source[key];
            }

            return result;
        }

        /// <summary>
        /// Gets the value or throw.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="name">The name.</param>
        /// <returns>IRuntimeValue.</returns>
        public static IRuntimeValue GetValueOrThrow(this IInputCollection source, string name)
        {
            // Missing means absent from the collection. A present but empty value passes through.
            if (!source.TryGetValue(name, out IRuntimeValue val))
            {
                throw ExceptionFactory.MissingPropertyException(name);
            }

            return val;
        }

        /// <summary>
        /// Gets a value or throws.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source">The source.</param>
        /// <param name="name">The name of the value to retrieve.</param>
        /// <returns>The corresponding value as T, or the default of T if there is no corresponding value.</returns>
        public static T GetValueOrThrow<T>(this IInputCollection source, string name)
        {
            if (!source.TryGetValue(name, out IRuntimeValue val))
            {
                throw ExceptionFactory.MissingPropertyException(name);
            }

            // For a Nullable T, the conversion is to the underlying type, then boxed back. For
            // example, int? is converted as int.
            var baseType = System.Nullable.GetUnderlyingType(typeof(T));
            if (baseType != null)
            {
                return (T)val.As(baseType);
            }

            return val.As<T>();
        }

        /// <summary>
        /// Gets a value or a default value if the corresponding runtime value does not exist.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source">The source.</param>
        /// <param name="name">The name of the value to retrieve.</param>
        /// <returns>The corresponding value as T, or the default of T if there is no corresponding value.</returns>
        public static T GetValueOrDefault<T>(this IInputCollection source, string name)
        {
            // Here an absent input gives default(T), which is null for reference and nullable
            // types. A present value is still converted and may throw.
            if (!source.TryGetValue(name, out IRuntimeValue val))
            {
                return default(T);
            }

            var baseType = System.Nullable.GetUnderlyingType(typeof(T));
            if (baseType != null)
            {
                return (T)val.As(baseType);
            }

            return val.As<T>();
        }

        /// <summary>
        /// Gets a value or a default value if the corresponding runtime value does not exist.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source">The source.</param>
        /// <param name="name">The name of the value to retrieve.</param>
        /// <param name="defaultvalue">The value returned if the corresponding runtime value does not exist.</param>
        /// <returns>The corresponding value as T, or the value of T if there is no corresponding value.</returns>
        public static T GetValueOrDefault<T>(this IInputCollection source, string name, T defaultvalue)
        {
            if (!source.TryGetValue(name, out IRuntimeValue val))
            {
                return defaultvalue;
            }

            var baseType = System.Nullable.GetUnderlyingType(typeof(T));
            if (baseType != null)
            {
                return (T)val.As(baseType);
            }

            return val.As<T>();
        }

        /// <summary>
        /// Gets a value. If a corresponding value exists, it returns true and the value through the out parameter "result".
        /// If a corresponding value does not exist, it returns false.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source">The source.</param>
        /// <param name="name">The runtime value's name.</param>
        /// <param name="result">The corresponding value as T, if it exists; otherwise the default value of T.</param>
        /// <returns>True, if a corresponding value exists; otherwise false.</returns>
        public static bool TryGetValue<T>(this IInputCollection source, string name, out T result)
        {
            if (source.TryGetValue(name, out IRuntimeValue val))
            {
                var baseType = System.Nullable.GetUnderlyingType(typeof(T));
                result = baseType == null
                    ? val.As<T>()
                    : (T)val.As(baseType);

                return true;
            }

            result = default(T);
            return false;
        }

        /// <summary>
        /// Tries the get value.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="name">The name.</param>
        /// <param name="result">The result.</param>
        /// <returns>bool.</returns>
        public static bool TryGetValue(this IInputCollection source, string name, out IRuntimeValue result)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            Ensure.String.IsNotNullOrEmpty(name, nameof(name));

            // Contains and the indexer are two separate lookups, so the value is fetched only
            // after its presence is confirmed.
            if (source.Contains(name))
            {
                result = source[name];
                return true;
            }

            // On failure the result is always null, so callers must check the return value, not
            // the out value.
            result = null;
            return false;
        }
    }
}
