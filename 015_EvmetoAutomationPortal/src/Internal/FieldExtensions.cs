/*
 * A field counts as editable only when its field type allows editing and the field itself is not
 * read-only; a null field is rejected.
 */
using Evmeto.AutomationPortal.Models;
using Ensure = EnsureThat.Ensure;

namespace Evmeto.AutomationPortal.Internal
{
    public static class FieldExtensions
    {
        public static bool IsMutable(this AutomationField source)
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            return source.FieldType.IsMutable() && !source.IsReadonly;
        }
    }
}
