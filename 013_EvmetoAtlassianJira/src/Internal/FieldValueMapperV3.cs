/*
 * Maps field values like the base mapper but sends selected text fields as rich-text documents.
 */
using System;
using System.Collections.Generic;
using Evmeto.Atlassian.Jira.Core.Models;

namespace Evmeto.Atlassian.Jira.Internal
{
    public sealed class FieldValueMapperV3 : FieldValueMapperBase
    {
        public FieldValueMapperV3(IDictionary<string, InputFieldMetadata> fields)  : base(fields)
        {
        }

        /// <summary>
        /// The description and environment fields, and custom fields of the textarea type, are
        /// treated as content. The custom type is compared case-sensitively.
        /// </summary>
        protected override bool IsContentField(string fieldId, InputFieldMetadata field)
        {
            if (fieldId == "description" || fieldId == "environment")
                return true;

            if ("com.atlassian.jira.plugin.system.customfieldtypes:textarea".Equals(field.Schema.Custom,
                StringComparison.Ordinal))
                return true;

            return false;
        }
    }
}
