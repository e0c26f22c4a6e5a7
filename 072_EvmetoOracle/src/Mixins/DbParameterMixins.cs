/*
 * Turns a parameter's value, such as a procedure output, into a plain .NET value: database nulls
 * become null and provider wrapper types are unwrapped.
 */
using System.Data.Common;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;

namespace Evmeto.Oracle.Mixins
{
    /// <summary>
    /// Db parameter mixins.
    /// </summary>
    public static class DbParameterMixins
    {
        /// <summary>
        /// Gets the value of the parameter.
        /// </summary>
        public static object? GetValue(this DbParameter parameter)
        {
            var value = parameter.Value;
            if (value == null || (value is INullable parameterAsNullable && parameterAsNullable.IsNull))
                return null;

            var type = value.GetType();
            // Any value whose type has a public Value property, such as the Oracle provider
            // structs, is read through reflection; other values are returned unchanged.
            var valueProperty = type.GetProperty("Value");

            if (valueProperty == null)
                return value;

            return valueProperty.GetValue(value, null);
        }
    }
}
