/*
 * Builds one dynamic input parameter per Salesforce field for activities that create or update
 * records. CanCreateField and CanUpdateField decide which fields qualify: a field must be
 * createable or updateable, not calculated, and of a listed type. DesignInputParameter names the
 * parameter after the field's API name and shows its label. It marks the parameter mandatory only
 * in create mode for fields not optional on create. It maps the field type to a .NET type and
 * gives picklists label options with a default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Salesforce.Common;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.Salesforce.Discovery
{
    public class InputParameterDesigner
    {
        /// <summary>
        /// Holds the same 19 types as SupportedUpdateFieldTypes; id is not listed, so id fields
        /// never become create inputs.
        /// </summary>
        private static readonly IList<string> SupportedCreateFieldTypes = new List<string>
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
        /// A field whose type is missing here is never offered for update.
        /// </summary>
        private static readonly IList<string> SupportedUpdateFieldTypes = new List<string>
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

        private readonly IDesignContext _context;
        private readonly ISalesforceProvider _provider;
        /// <summary>
        /// When false, no parameter is marked mandatory.
        /// </summary>
        private readonly bool _forCreate;

        public InputParameterDesigner(IDesignContext context, ISalesforceProvider provider, bool forCreate = true)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _provider = provider ?? throw new ArgumentNullException(nameof(provider));
            _forCreate = forCreate;
        }

        public static bool CanCreateField(FieldInfo field)
        {
            return 
                field.Createable 
                && !field.Calculated
                && SupportedCreateFieldTypes.Contains(field.Type);
        }

        public static bool CanUpdateField(FieldInfo field)
        {
            return 
                field.Updateable 
                && !field.Calculated
                && SupportedUpdateFieldTypes.Contains(field.Type);
        }

        public void DesignInputParameter(FieldInfo field, ObjectInfo obj)
        {
            if (field == null)
            {
                throw new ArgumentNullException(nameof(field));
            }

            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            // The parameter name is the API name, which is the key the finalizer's hash table
            // expression formats by through InputFormatProvider.
            IActivityParameterBuilder builder = _context.AddParameter(field.Name)
                .WithDisplayName(field.Label)
                .IsMandatory(IsMandatory(field))
                .IsDynamic(true);

            // The order matters: picklist, id and reference types are caught by IsStringType
            // first. A type matching no branch gets no data type set here.
            if (IsStringType(field))
            {
                builder.WithDataType(typeof(string));
            }
            else if (IsDateTimeType(field))
            {
                builder.WithDataType(typeof(DateTime));
            }
            else if (IsDoubleType(field))
            {
                builder.WithDataType(typeof(double));
            }
            else if (field.Type == "int")
            {
                builder.WithDataType(typeof(int));
            }
            else if (field.Type == "byte")
            {
                builder.WithDataType(typeof(byte));
            }
            else if (field.Type == "boolean")
            {
                builder.WithDataType(typeof(bool));
            }

            // A picklist with a null or empty label list gets no options or default and stays a
            // free string.
            if (FieldType.IsPicklistType(field.Type))
            {
                IList<string> picklist = field.GetPicklistLabels();
                if (picklist != null && picklist.Any())
                {
                    builder.WithOptions(picklist).WithDefaultValue(field.GetPicklistLabelDefault());
                }
            }
        }

        private bool IsMandatory(FieldInfo field)
        {
            // For example, in update mode this is always false; in create mode a field that is not
            // optional on create gives true.
            return _forCreate && !field.IsOptionalOnCreate();
        }

        private static bool IsStringType(FieldInfo field)
        {
            // Picklists, ids and references are entered as text.
            return 
                FieldType.IsStringType(field.Type)
                || FieldType.IsPicklistType(field.Type)
                || field.Type == "id"
                || field.Type == "reference";
        }

        private static bool IsDateTimeType(FieldInfo field)
        {
            return 
                field.Type == "datetime" 
                || field.Type == "date" 
                || field.Type == "time";
        }

        private static bool IsDoubleType(FieldInfo field)
        {
            return 
                field.Type == "double" 
                || field.Type == "currency" 
                || field.Type == "percent";
        }
    }
}
