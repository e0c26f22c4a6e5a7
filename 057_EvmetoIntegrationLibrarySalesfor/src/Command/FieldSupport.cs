/*
 * Decides which Salesforce fields each activity operation may use. A field qualifies when its type
 * string is in that operation's whitelist and SkipField does not reject it; sort order ignores
 * type and checks only SkipField. Each check reads its list through a virtual property, so a
 * subclass can swap any list or override SkipField and every check picks up the change. The shared
 * Instance uses the default lists and skips nothing.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command
{
    public class FieldSupport : IFieldSupport
    {
        /// <summary>
        /// Shared default instance. The constructor is protected, so a variant with other lists or
        /// SkipField rules must be a subclass with its own instance.
        /// </summary>
        public static FieldSupport Instance { get; } = new FieldSupport();
        /// <summary>
        /// Matched by List.Contains against FieldInfo.Type, which is exact, case-sensitive string
        /// equality.
        /// </summary>
        private static readonly IList<string> CreateFieldTypesList = new List<string>()
        {
            "boolean",
            "byte",
            "combobox",
            "currency",
            "date",
            "datetime",
            "double",
            "email",
            "encryptedstring",
            "int",
            "multipicklist",
            "percent",
            "phone",
            "picklist",
            "reference",
            "string",
            "textarea",
            "time",
            "url"
        };

        /// <summary>
        /// Holds the same entries as the create list but is a separate list object, so a change to
        /// one leaves the other as it is.
        /// </summary>
        private static readonly IList<string> UpdateFieldTypesList = new List<string>()
        {
            "boolean",
            "byte",
            "combobox",
            "currency",
            "date",
            "datetime",
            "double",
            "email",
            "encryptedstring",
            "int",
            "multipicklist",
            "percent",
            "phone",
            "picklist",
            "reference",
            "string",
            "textarea",
            "time",
            "url"
        };

        /// <summary>
        /// Unlike the create list, this adds "id" and leaves out "multipicklist".
        /// </summary>
        private static readonly IList<string> FilterFieldTypesList = new List<string>()
        {
            "boolean",
            "byte",
            "combobox",
            "currency",
            "date",
            "datetime",
            "double",
            "email",
            "encryptedstring",
            "id",
            "int",
            "percent",
            "phone",
            "picklist",
            "string",
            "textarea",
            "time",
            "url",
            "reference"
        };

        /// <summary>
        /// The widest list: beyond the create list it adds "address", "anyType", "complexvalue" and
        /// "id". Matching is case-sensitive, so "anyType" matches only with that exact casing.
        /// </summary>
        private static readonly IList<string> OutputFieldTypesList = new List<string>()
        {
            "address",
            "anyType",
            "boolean",
            "byte",
            "combobox",
            "complexvalue",
            "currency",
            "date",
            "datetime",
            "double",
            "email",
            "encryptedstring",
            "id",
            "int",
            "multipicklist",
            "percent",
            "phone",
            "picklist",
            "string",
            "textarea",
            "time",
            "url",
            "reference"
        };

        /// <summary>
        /// Protected so that only subclasses create further instances.
        /// </summary>
        protected FieldSupport()
        {
        }

        /// <summary>
        /// Reads the list through the virtual property rather than the static field, so a
        /// subclass's override takes effect.
        /// </summary>
        public bool IsSupportedForCreate(FieldInfo field)
        {
            return CreateFieldTypes.Contains(field.Type) && !SkipField(field);
        }

        public bool IsSupportedForUpdate(FieldInfo field)
        {
            return UpdateFieldTypes.Contains(field.Type) && !SkipField(field);
        }

        public bool IsSupportedForFilter(FieldInfo field)
        {
            return FilterFieldTypes.Contains(field.Type) && !SkipField(field);
        }

        public bool IsSupportedForOutput(FieldInfo field)
        {
            return OutputFieldTypes.Contains(field.Type) && !SkipField(field);
        }

        /// <summary>
        /// There is no type whitelist here, so any field type is allowed unless SkipField rejects
        /// it.
        /// </summary>
        public bool IsSupportedForOrderBy(FieldInfo field)
        {
            return !SkipField(field);
        }

        public virtual IList<string> CreateFieldTypes => CreateFieldTypesList;
        public virtual IList<string> UpdateFieldTypes => UpdateFieldTypesList;
        public virtual IList<string> FilterFieldTypes => FilterFieldTypesList;
        public virtual IList<string> OutputFieldTypes => OutputFieldTypesList;
        /// <summary>
        /// The default rejects nothing. An override applies to all five IsSupportedFor checks at
        /// once.
        /// </summary>
        public virtual bool SkipField(FieldInfo field)
        {
            return false;
        }
    }
}
