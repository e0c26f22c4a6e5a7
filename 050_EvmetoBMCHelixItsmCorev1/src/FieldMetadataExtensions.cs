/*
 * Classifies a field's metadata: whether it can be shown, whether it is read-only or required,
 * which field holds the request id, and which default value is usable. Every helper except
 * CleanDefaultValue rejects a null argument through EnsureThat before reading it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core.Shared;

// ReSharper disable once CheckNamespace
namespace Evmeto.BMC.Helix.Itsm.Core.v1
{
    public static class FieldMetadataExtensions
    {
        /// <summary>
        /// Field id that identifies the request id field, looked up by GetRequestId.
        /// </summary>
        private const int RequestIdFieldId = 1;
        /// <summary>
        /// Field id treated as read-only by IsReadOnly and as unsupported by IsSupported, whatever
        /// its option or type.
        /// </summary>
        private const int ExcludedFieldId = 15;

        // Null and Currency defaults are handled specially
        public static object CleanDefaultValue(this FieldMetadata source)
        {
            // Currency fields always give null. Otherwise a string of the form $-digits$ gives
            // null, for example "$-1$" or "$-12$", while "$1$", "New" or 5 are returned unchanged,
            // as is a null default.
            return source.DataType == FieldDataType.Currency
                    ? null
                    : source.DefaultValue is string str && Regex.IsMatch(str, @"^\$\-\d+\$$")
                            ? null
                            : source.DefaultValue;
        }

        public static FieldMetadata GetRequestId(this IEnumerable<FieldMetadata> source)
        {
            EnsureThat.Ensure.Any.IsNotNull(source, nameof(source));
            // Returns the first field with id 1; when none is present it throws
            // FieldNotFoundException instead of returning null.
            return source.FirstOrDefault(x => x.Id == RequestIdFieldId)
                   ?? throw new FieldNotFoundException("Request ID");
        }

        public static bool IsReadOnly(this FieldMetadata source)
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            // The excluded id is read-only before the option is even looked at.
            if (source.Id == ExcludedFieldId)
            {
                return true;
            }

            switch (source.Option)
            {
                case FieldOption.System:
                case FieldOption.Calculated:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsRequired(this FieldMetadata source)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            return source.Option == FieldOption.Required;
        }

        public static bool IsSupported(this FieldMetadata source)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            // Both conditions must hold, so field 15 is left out even when its data type is
            // supported.
            return (source.Id != ExcludedFieldId) && source.DataType.IsSupported();
        }
    }
}
