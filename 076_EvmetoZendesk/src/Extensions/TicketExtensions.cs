/*
 * Converts a Ticket into a PSObject. The standard properties come from
 * ZendeskObjectExtensionsCommon, and then one note property is appended for each custom field
 * definition in the supplied list. Each value is found by matching ids in the ticket's own custom
 * field list. It is converted to a .NET type chosen by the definition's Type string, and a missing
 * or empty value becomes null. The definitions list drives the output, so a field the ticket holds
 * but the list lacks is not shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

using Evmeto.Zendesk.Domain;
using Evmeto.Zendesk.Library.Helpers;
using Evmeto.Zendesk.Library.Model;

namespace Evmeto.Zendesk.Extensions
{
    public static class TicketExtensions
    {
        /// <summary>
        /// customFieldsInfo must not be null when the ticket has custom fields, because
        /// AddCustomFields enumerates it. A ticket whose CustomFields is null gets no custom
        /// properties at all, not even null ones.
        /// </summary>
        public static PSObject ToPsObject(this Ticket ticket,
            IList<TicketField> customFieldsInfo)
        {
            PSObject psObj = ZendeskObjectExtensionsCommon.ToPsObject(ticket,
                ZendeskPropertyInfo.GetProperties<Ticket>());

            if (ticket.CustomFields != null)
            {
                AddCustomFields(psObj, customFieldsInfo, ticket);
            }

            return psObj;
        }

        private static void AddCustomFields(PSObject psObj,
            IEnumerable<TicketField> customFieldsInfo,
            Ticket ticket)
        {
            var valueConverter = new ZendeskValueConverter();
            foreach (TicketField customFieldInfo in customFieldsInfo)
            {
                // Can yield null when the ticket has no value for this definition, which
                // CustomFieldValue maps to a null value.
                CustomField customField = ticket.CustomFields.FirstOrDefault(cf => cf.Id == customFieldInfo.Id);
                // A title that an earlier property already has gives way to the field's output id,
                // as GetRecordDesigner names it, so both values are kept.
                string customFieldTitle = psObj.Properties[customFieldInfo.Title] == null
                    ? customFieldInfo.Title
                    : Discovery.DiscoveryDesigner.FormatCustomFieldId(customFieldInfo.Id);
                object customFieldValue = CustomFieldValue(customFieldInfo, customField,
                    valueConverter);

                psObj.Properties.Add(new PSNoteProperty(customFieldTitle, customFieldValue));
            }
        }

        /// <summary>
        /// Picks a converter by the definition's Type, which must be one of the lower-case codes in
        /// Names.CustomFieldType; any other code raises a DiscoveryException through
        /// ExceptionFactory.
        /// </summary>
        private static object CustomFieldValue(TicketField customFieldInfo,
            CustomField customField,
            ZendeskValueConverter valueConverter)
        {
            // This check runs before the type switch, so a ticket lacking a value yields null even
            // when the field's type is one the switch does not know.
            if (customField == null || customField.Value == null)
            {
                return null;
            }

            string type = customFieldInfo.Type;
            switch (type)
            {
                case "text":
                case "textarea":
                case "regexp":
                case "tagger":
                case "partialcreditcard":
                    return ConvertToString(customField, valueConverter);
                case "multiselect":
                    return ConvertToStringArray(customField, valueConverter);
                // Integer fields become long, so values beyond the int range still convert.
                case "integer":
                    return ConvertToLong(customField, valueConverter);
                case "decimal":
                    return ConvertToDecimal(customField, valueConverter);
                case "date":
                    return ConvertToDate(customField, valueConverter);
                case "checkbox":
                    return ConvertToBool(customField, valueConverter);
                default:
                    throw ExceptionFactory.CustomFieldTypeNotSupported(type);
            }
        }

        private static object ConvertToString(CustomField customField,
            ZendeskValueConverter valueConverter)
        {
            return valueConverter.Convert(customField.Value,
                typeof(string));
        }

        private static object ConvertToStringArray(CustomField customField,
            ZendeskValueConverter valueConverter)
        {
            return valueConverter.Convert(customField.Value,
                typeof(string[]));
        }

        private static object ConvertToInt(CustomField customField,
            ZendeskValueConverter valueConverter)
        {
            return IsNullOrEmptyString(customField.Value)
                ? null
                : valueConverter.Convert(customField.Value,
                    typeof(int));
        }

        /// <summary>
        /// An empty string counts as no value and gives null without a conversion attempt; the
        /// decimal, date and bool helpers use the same guard.
        /// </summary>
        private static object ConvertToLong(CustomField customField,
            ZendeskValueConverter valueConverter)
        {
            return IsNullOrEmptyString(customField.Value)
                ? null
                : valueConverter.Convert(customField.Value,
                    typeof(long));
        }

        private static object ConvertToDecimal(CustomField customField,
            ZendeskValueConverter valueConverter)
        {
            return IsNullOrEmptyString(customField.Value)
                ? null
                : valueConverter.Convert(customField.Value,
                    typeof(decimal));
        }

        /// <summary>
        /// Date cuts off the time, so a value converted with a time of 13:45 comes back at midnight
        /// of the same day. The cast to DateTime? gives both branches of the conditional the same
        /// type.
        /// </summary>
        private static object ConvertToDate(CustomField customField,
            ZendeskValueConverter valueConverter)
        {
            return IsNullOrEmptyString(customField.Value)
                ? (DateTime?)null
                : ((DateTime)valueConverter.Convert(customField.Value,
                    typeof(DateTime))).Date;
        }

        private static object ConvertToBool(CustomField customField,
            ZendeskValueConverter valueConverter)
        {
            return IsNullOrEmptyString(customField.Value)
                ? null
                : valueConverter.Convert(customField.Value,
                    typeof(bool));
        }

        /// <summary>
        /// Only null and the empty string count as empty; whitespace strings and non-string values
        /// such as 0 or false count as present.
        /// </summary>
        private static bool IsNullOrEmptyString(object value)
        {
            if (value == null)
            {
                return true;
            }

            var strValue = value as string;
            if (strValue != null)
            {
                return string.IsNullOrEmpty(strValue);
            }

            return false;
        }
    }
}
