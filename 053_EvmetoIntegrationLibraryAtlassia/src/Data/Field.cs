/*
 * Pairs a field key with its FieldMeta and forwards type and input-support questions to it, so
 * FieldMeta must be set before either call.
 */
using System;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Data
{
    public class Field
    {
        public string Key { get; set; }
        public FieldMeta FieldMeta { get; set; }

        public Type ToClrType()
        {
            return FieldMeta.ToClrType();
        }

        public bool InputSupported()
        {
            return FieldMeta.InputSupported();
        }
    }
}
