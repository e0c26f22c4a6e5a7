namespace Evmeto.BMC.Helix.Itsm.Core
{
    /// <summary>
    /// Provides extensions for the <see cref="FieldType"/> enumeration.
    /// </summary>
    public static class FieldTypeExtensions
    {
        /// <summary>
        /// Determines whether the type is required or optional.
        /// </summary>
        /// <param name="fieldType">
        /// The field type.
        /// </param>
        /// <returns>
        /// A value indicating whether the field type is either required or optional.
        /// </returns>
        public static bool IsMutable(this FieldType fieldType)
        {
            // Only Required and Optional count as mutable, so display-only, system and any other
            // FieldType values give false.
            return fieldType == FieldType.Required || fieldType == FieldType.Optional;
        }
    }
}
