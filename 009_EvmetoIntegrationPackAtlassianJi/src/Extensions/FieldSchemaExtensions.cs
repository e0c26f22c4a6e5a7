/*
 * Classifies issue fields as supported or not from their schema type, from the item type for
 * arrays, and from a few custom field keys. Some types are supported only when forOutput is true,
 * issuelink only when it is false, and any unlisted type is unsupported.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Extensions
{
    public static class FieldSchemaExtensions
    {
        /// <summary>
        /// Uses the forOutput case by default and checks the field's schema.
        /// </summary>
        public static bool IsSupported(this IssueField field, bool forOutput = true)
            => IsSupported(field.Schema, forOutput);

        public static bool IsSupported(this FieldSchema schema, bool forOutput)
        {
            switch (schema.Type)
            {
                case "watches":
                case "votes":
                case "account":
                case "progress":
                case "status":
                    return forOutput;
                // This guarded arm must come before the plain string arm, because switch arms are
                // tried in order; that custom string field counts only for output.
                case "string" when "com.atlassian.jirafisheyeplugin:jobcheckbox".Equals(schema.Custom):
                    return forOutput;
                case "string":
                case "group":
                case "project":
                case "version":
                case "priority":
                case "datetime":
                case "number":
                case "option":
                case "timetracking":
                case "resolution":
                case "issuetype":
                case "user":
                case "date":
                case "securitylevel":
                case "option-with-child":
                case "sd-customerrequesttype":
                    return true;
                case "issuelink":
                    return !forOutput;
                // For arrays the item type decides: items "user" give true, the gh-sprint custom
                // string array gives forOutput, and unknown items give false.
                case "array":
                    switch (schema.Items)
                    {
                        case "votes":
                        case "group":
                        case "component":
                        case "user":
                        case "version":
                        case "watches":
                        case "option":
                        case "issuelinks":
                            return true;
                        case "string" when "com.pyxis.greenhopper.jira:gh-sprint".Equals(schema.Custom):
                            return forOutput;
                        case "string":
                            return true;
                        case "sd-customerorganization":
                            return forOutput;
                        default:
                            return false;
                    }
                default:
                    return false;
            }
        }
    }
}
