/*
 * Uses every conversion of the base mapper unchanged, sending all string fields as plain text.
 */
using System.Collections.Generic;
using Evmeto.Atlassian.Jira.Core.Models;

namespace Evmeto.Atlassian.Jira.Internal
{
    public sealed class FieldValueMapperV2 : FieldValueMapperBase
    {
        public FieldValueMapperV2(IDictionary<string, InputFieldMetadata> fields) : base(fields)
        {
        }
    }
}
