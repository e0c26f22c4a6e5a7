/*
 * Chooses the IFieldHandler for a FieldInfo. Special shapes are checked before the type name:
 * first the trigger field with the minimum-count XPath, then fields with a browser list, then
 * fields with a browser map. Only after these does the Type string pick a typed handler, and an
 * unknown type throws.
 */
using System;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationLibrary.SolarWinds.Extensions;

namespace Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers
{
    public abstract class FieldHandlerFactory
    {
        private const string AlertconfigurationsTrigger = "AlertConfigurations.Trigger";
        private const string XPathNetObjectsMinCountThreshold = "ArrayOfAlertConditionShelve/AlertConditionShelve/NetObjectsMinCountThreshold";
        public static IFieldHandler Create(FieldInfo fieldInfo)
        {
            // Order matters: a field that matches several tests gets the first matching handler,
            // so a field with both a list and a map is handled as a list.
            if (IsMultiObjectAlertField(fieldInfo))
            {
                return new FieldHandlerIsMultiObjectAlert(fieldInfo);
            }

            if (IsBrowserListField(fieldInfo))
            {
                return new FieldHandlerFieldWithBrowserList(fieldInfo);
            }

            if (IsBrowserMapField(fieldInfo))
            {
                return new FieldHandlerFieldWithBrowserMap(fieldInfo);
            }

            // Type names are matched exactly and case-sensitively. For example, "Int" or "Guid"
            // falls to the default branch and throws ApplicationException.
            switch (fieldInfo.Type)
            {
                case "string": return new FieldHandlerString(fieldInfo);
                case "DateTime": return new FieldHandlerDateTime(fieldInfo);
                case "bool": return new FieldHandlerBool(fieldInfo);
                case "int": return new FieldHandlerInt(fieldInfo);
                case "long": return new FieldHandlerLong(fieldInfo);
                case "GUID": return new FieldHandlerGuid(fieldInfo);
                case "double": return new FieldHandlerDouble(fieldInfo);
                default:
                    throw new ApplicationException("Unknown field type " + fieldInfo.Type);
            }
        }

        private static bool IsBrowserListField(FieldInfo fieldInfo)
        {
            return fieldInfo.BrowserList != null;
        }

        private static bool IsBrowserMapField(FieldInfo fieldInfo)
        {
            return fieldInfo.BrowserMap != null;
        }

        private static bool IsMultiObjectAlertField(FieldInfo fieldInfo)
        {
            // Both the field name and its XPath must equal the constants exactly.
            return fieldInfo.Name == AlertconfigurationsTrigger && !fieldInfo.Xpath.IsNullOrEmpty()
                            && fieldInfo.Xpath == XPathNetObjectsMinCountThreshold;
        }
    }
}
