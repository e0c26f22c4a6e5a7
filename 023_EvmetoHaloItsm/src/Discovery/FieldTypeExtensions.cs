using Evmeto.HaloItsm.Core.Models;
using System;

namespace Evmeto.HaloItsm.Discovery
{
    public static class FieldTypeExtensions
    {
        /// <summary>
        /// Determines whether the field type is supported by Halo and Orchestrator.
        /// </summary>
        /// <param name="fieldType">The field type to check.</param>
        /// <returns>
        ///   <see langword="true"/> if the field type is supported, otherwise <see langword="false"/>.
        /// </returns>
        public static bool IsSupported(this FieldType fieldType)
        {
            // Encrypted is the only unsupported field type; any other value, including a new one,
            // counts as supported.
            if (FieldType.Encrypted == fieldType)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the .NET data type that should be used to create properties and parameters
        /// for a field type.
        /// </summary>
        /// <param name="fieldType">The field type to check.</param>
        /// <returns>
        /// The matching .NET type (see <see href="http://msdn.microsoft.com/library/azure/Dn677357.aspx"/>)
        /// for details.
        /// </returns>
        public static Type GetDataType(this FieldType fieldType)
        {
            // Any field type not listed, including Encrypted, maps to string.
            return fieldType switch
            {
                FieldType.Checkbox => typeof(bool),
                FieldType.DateTime => typeof(DateTime),
                FieldType.Timespan => typeof(TimeSpan),
                _ => typeof(string),
            };
        }
    }
}
