/*
 * Maps a value read from the service back to a choice name. This happens only when the field has
 * choices and MapToId is set; a match on Name or Value is then replaced by that Name. Null stays
 * null, and any other value passes through.
 */
using System.Linq;

namespace Evmeto.Freshservice.Core.Data
{
    public class OutputMapper
    {
        public static object GetOutputValue(FieldInfo field, object value)
        {
            if (value == null)
                return null;

            if (field?.Choices == null) return value;
            if (!field.MapToId) return value;

            var identifier = field.Choices.FirstOrDefault(choice => choice.Name.Equals(value) || choice.Value.Equals(value))
                ?.Name;
            return identifier ?? value;
        }
    }
}
