using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// Contains extention methods related to the <see cref="AutomationField"/> type.
    /// </summary>
    internal static class AutomationFieldExtensions
    {
        /// <summary>
        /// Whether or not the field is mutable.
        /// </summary>
        /// <param name="source">
        /// The source automation field.
        /// </param>
        /// <returns>
        /// A value indicating if the automation field is mutable.
        /// </returns>
        public static bool IsMutable(this AutomationField source)
        {
            Ensure.Any.IsNotNull(source);

            // A field is mutable only when its field type allows changes and the field is not
            // flagged Readonly.
            return source.FieldType.IsMutable() && !source.Readonly;
        }
    }
}
