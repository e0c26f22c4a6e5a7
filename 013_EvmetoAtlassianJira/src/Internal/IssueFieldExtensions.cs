/*
 * Lets an issue field answer type, input-support and value-conversion questions by passing its
 * schema to the FieldSchemaExtensions methods.
 */
using System;
using Evmeto.Atlassian.Jira.Core.Models;

namespace Evmeto.Atlassian.Jira.Internal
{
    public static class IssueFieldExtensions
    {
        #region Static Methods

        public static Type GetClrType(this IssueField source) => source.Schema.GetClrType();

        /// <summary>
        /// The set operation is checked before the schema, so a field without it is rejected
        /// without looking at its type.
        /// </summary>
        public static bool IsInputSupported(this IssueField source) =>
            source.Operations.Contains("set") && source.Schema.IsInputSupported();

        public static object GetFieldValue(this IssueField source, object value) =>
            source.Schema.GetFieldValue(value);

        #endregion
    }
}
