/*
 * Decides which create or edit fields the connector offers for input, and what .NET type each
 * expects, based on the field's schema, custom type and allowed operations.
 */
using System;
using Evmeto.Atlassian.Jira.Core.Models;

namespace Evmeto.Atlassian.Jira.Internal
{
    internal static class InputFieldMetadataExtensions
    {
        #region Static Methods

        /// <summary>
        /// Unlike the schema-based mapping, every array gives string[] whatever its item type, and
        /// time tracking gives object.
        /// </summary>
        public static Type GetClrType(this InputFieldMetadata fieldInfo)
        {
            switch (fieldInfo.Schema.FieldType)
            {
                case "timetracking":
                    return typeof(object);
                case "date":
                case "datetime":
                    return typeof(DateTime);
                case "number":
                    return typeof(double);
                case "array":
                    return typeof(string[]);
                default:
                    return typeof(string);
            }
        }

        /// <summary>
        /// A field is accepted only if it has a schema, lists the "set" operation, is not one of
        /// the excluded custom types below, and has a supported type. For arrays the item type must
        /// be component, user, group, version, option or string.
        /// </summary>
        public static bool InputSupported(this InputFieldMetadata fieldInfo)
        {
            if (fieldInfo?.Schema == null)
            {
                return false;
            }

            // Fields without the "set" operation are rejected even if their type would be
            // supported.
            if (!fieldInfo.Operations.Contains("set"))
            {
                return false;
            }

            // Skip Custom Fields Unsupported
            switch (fieldInfo.Schema.Custom)
            {
                case "com.pyxis.greenhopper.jira:gh-sprint":
                case "com.atlassian.jirafisheyeplugin:jobcheckbox":
                case "com.atlassian.jirafisheyeplugin:hiddenjobswitch":
                case "com.atlassian.jira.plugin.system.customfieldtypes:project":
                case "com.atlassian.jira.plugin.system.customfieldtypes:readonlyfield":
                case "com.pyxis.greenhopper.jira:greenhopper-releasedmultiversionhistory":
                    return false;
            }

            switch (fieldInfo.Schema.FieldType)
            {
                case "option":
                case "string":
                case "number":
                case "option-with-child":
                case "timetracking":
                case "group":
                case "user":
                case "date":
                case "resolution":
                case "priority":
                case "datetime":
                case "securitylevel":
                case "version":
                case "issuelink":
                    return true;
                case "array":
                    switch (fieldInfo.Schema.ItemType)
                    {
                        case "component":
                        case "user":
                        case "group":
                        case "version":
                        case "option":
                        case "string":
                            return true;
                    }

                    // An array of any other item type leaves the switch and falls through to
                    // false.
                    break;
            }

            return false;
        }

        #endregion
    }
}
