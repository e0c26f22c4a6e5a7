/*
 * Turns one supplied value into the JSON property Jira expects for a field. BuildProperty reads
 * the field's schema type, and for users and user arrays the deployment type. It then hands the
 * value to one Build method, which shapes it as a plain value, as an object keyed by id, name,
 * accountId, key or value, or as an array of these. Each conversion goes through the shared
 * ValueConverter, and allowed-value lookups go through FieldMeta.GetAllowedValueId. A null value
 * becomes explicit JSON null, an empty string or an empty array, depending on the type.
 */
using System;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Extensions;
using Evmeto.IntegrationModule.Common;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Domain
{
    public static class RequestPropertyFactory
    {
        /// <summary>
        /// A single converter instance is shared by every static call, and both ChangeType
        /// overloads use it.
        /// </summary>
        private static readonly IValueConverter ValueConverter = new ValueConverter();
        /// <summary>
        /// Schema must be non-null. The method returns null for schema types it does not list, and
        /// for timetracking with a null value, so callers must check the result. String and option
        /// fields that have allowed values are sent by id, so a null becomes JSON null for them;
        /// without allowed values a null becomes an empty string.
        /// </summary>
        public static JProperty BuildProperty(string id, object value, FieldMeta fieldMeta, DeploymentType deploymentType)
        {
            var schemaType = fieldMeta.Schema.Type;

            switch (schemaType)
            {
                case "option":
                case "string":

                    if (fieldMeta.AllowedValues != null && fieldMeta.AllowedValues.Any())
                    {
                        if (value == null)
                        {
                            return BuildNullProperty(id);
                        }

                        return BuildIdProperty(id, value, fieldMeta);
                    }

                    if (value == null)
                    {
                        return BuildEmptyStringProperty(id);
                    }

                    return BuildStringProperty(id, value, fieldMeta);

                case "option-with-child":
                    if (value == null)
                    {
                        return BuildNullProperty(id);
                    }

                    return BuildOptionWithChildProperty(id, value, fieldMeta);

                case "timetracking":
                    if (value != null)
                    {
                        return BuildTimeTrackingProperty(id, value, fieldMeta);
                    }

                    break;

                case "array":

                    if (value == null)
                    {
                        return BuildNullArrayProperty(id);
                    }

                    // Cloud identifies users inside arrays by accountId as well.
                    if (deploymentType == DeploymentType.Cloud && fieldMeta.Schema.Items == "user")
                    {
                        // Each element is wrapped as its own object, so a1 and a2 give
                        // [{"accountId":"a1"},{"accountId":"a2"}].
                        return new JProperty(id, new JArray(ConvertToStringArray(value).Select(x => new JObject(new JProperty("accountId", x))).ToArray()));
                    }

                    return BuildArrayProperty(id, value, fieldMeta);

                case "group":
                case "user":

                    // The same rule covers group fields: Cloud wraps the text as {"accountId":
                    // value} and Server as {"name": value}.
                    if (deploymentType == DeploymentType.Cloud)
                    {
                        if (value == null)
                        {
                            return BuildNullProperty(id);
                        }

                        return BuildAccountIdProperty(id, value, fieldMeta);
                    }
                    else
                    {
                        if (value == null)
                        {
                            return BuildNullProperty(id);
                        }

                        return BuildNameProperty(id, value, fieldMeta);
                    }
                    

                // These fields are sent by id, with the given text matched against the allowed
                // values by name or value.
                case "priority":
                case "project":
                case "version":
                case "resolution":
                case "issuetype":
                case "securitylevel":
                    if (value == null)
                    {
                        return BuildNullProperty(id);
                    }

                    return BuildIdProperty(id, value, fieldMeta);
                case "date":
                    if (value == null)
                    {
                        return BuildNullProperty(id);
                    }

                    return BuildDateProperty(id, value, fieldMeta);

                case "datetime":
                    if (value == null)
                    {
                        return BuildNullProperty(id);
                    }

                    return BuildDateTimeProperty(id, value, fieldMeta);

                case "number":
                    if (value == null)
                    {
                        return BuildNullProperty(id);
                    }

                    return BuildNumberProperty(id, value, fieldMeta);

                case "issuelink":

                    if (value == null)
                    {
                        return BuildNullProperty(id);
                    }

                    return BuildKeyProperty(id, value, fieldMeta);
            }

            return null;
        }

        public static JProperty BuildNullProperty(string id)
        {
            return new JProperty(id, null);
        }

        /// <summary>
        /// The name says null, but the result is an empty JSON array rather than JSON null.
        /// </summary>
        public static JProperty BuildNullArrayProperty(string id)
        {
            return new JProperty(id, new JArray());
        }

        public static JProperty BuildEmptyStringProperty(string id)
        {
            return new JProperty(id, string.Empty);
        }

        public static JProperty BuildStringProperty(string id, object value, FieldMeta fieldMeta)
        {
            // A value that converts to null is sent as an empty string, not JSON null.
            var actualValue = (string)ChangeType(value, typeof(string)) ?? string.Empty;

            return new JProperty(id, actualValue);
        }

        /// <summary>
        /// Empty or null text gives JSON null. Any other text must match an allowed value or an
        /// ApplicationException is thrown; text matching an allowed value whose Id is 3 gives
        /// {"id":"3"}.
        /// </summary>
        public static JProperty BuildIdProperty(string id, object value, FieldMeta fieldMeta)
        {
            var textValue = (string)ChangeType(value, typeof(string)) ?? string.Empty;

            if (string.IsNullOrEmpty(textValue))
            {
                return BuildNullProperty(id);
            }

            var allowedValue = fieldMeta.GetAllowedValueId(textValue);

            if (allowedValue == null)
            {
                throw new ApplicationException($"The field: {id} has no allowed value: {textValue} does not contain name or value properties");
            }

            return new JProperty(id, new JObject(new JProperty("id", allowedValue)));
        }

        public static JProperty BuildNameProperty(string id, object value, FieldMeta fieldMeta)
        {
            var actualValue = (string)ChangeType(value, typeof(string)) ?? string.Empty;

            return new JProperty(id, new JObject(new JProperty("name", actualValue)));
        }

        public static JProperty BuildAccountIdProperty(string id, object value, FieldMeta fieldMeta)
        {
            var actualValue = (string)ChangeType(value, typeof(string)) ?? string.Empty;

            return new JProperty(id, new JObject(new JProperty("accountId", actualValue)));
        }

        public static JProperty BuildKeyProperty(string id, object value, FieldMeta fieldMeta)
        {
            var actualValue = (string)ChangeType(value, typeof(string)) ?? string.Empty;

            // The text is wrapped as {"key": value}, and a null conversion gives an empty key.
            return new JProperty(id, new JObject(new JProperty("key", actualValue)));
        }

        /// <summary>
        /// Only the date part is sent, as yyyy-MM-dd; the time of day and the Kind are dropped.
        /// </summary>
        public static JProperty BuildDateProperty(string id, object value, FieldMeta fieldMeta)
        {
            var actualValue = (DateTime) ChangeType(value, typeof(DateTime));

            return new JProperty(id, actualValue.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The value is converted before the cast, because the cast unboxes and needs a boxed
        /// double.
        /// </summary>
        public static JProperty BuildNumberProperty(string id, object value, FieldMeta fieldMeta)
        {
            var actualValue = (double) ChangeType(value, typeof(double));

            return new JProperty(id, actualValue);
        }

        /// <summary>
        /// An Unspecified time is treated as local, and every time is then written in local time
        /// with milliseconds and the UTC offset.
        /// </summary>
        public static JProperty BuildDateTimeProperty(string id, object value, FieldMeta fieldMeta)
        {
            var actualValue = (DateTime)ChangeType(value, typeof(DateTime));

            if (actualValue.Kind == DateTimeKind.Unspecified)
            {
                actualValue = DateTime.SpecifyKind(actualValue, DateTimeKind.Local);
            }

            var formattedValue = actualValue.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture);

            // The offset colon is the last colon in the string, so removing it turns an ending of
            // 13:05:00.000+02:00 into 13:05:00.000+0200.
            formattedValue = formattedValue.Remove(formattedValue.LastIndexOf(":"), 1);

            return new JProperty(id, formattedValue);
        }

        /// <summary>
        /// The text is split on commas. The first part is the parent value and the second, if
        /// present, the child; later parts are ignored and each part is trimmed. "Hardware, Laptop"
        /// gives {"value":"Hardware","child":{"value":"Laptop"}}.
        /// </summary>
        public static JProperty BuildOptionWithChildProperty(string id, object value, FieldMeta fieldMeta)
        {
            var actualValue = (string)ChangeType(value, typeof(string)) ?? string.Empty;

            if (string.IsNullOrEmpty(actualValue))
            {
                return BuildNullProperty(id);
            }

            var splitValue = actualValue.Split(',');

            if (splitValue.Length == 1)
            {
                return new JProperty(id, new JObject(new JProperty("value", splitValue[0].Trim())));
            }

            var childObject = new JObject(new JProperty("value", splitValue[0].Trim()),
                new JProperty("child", new JObject(new JProperty("value", splitValue[1].Trim()))));


            return new JProperty(id, childObject);
        }

        /// <summary>
        /// The value must convert to a PSObject that has both OriginalEstimate and
        /// RemainingEstimate, or an ApplicationException is thrown. Each property is converted to
        /// TimeSpan and written with ToJiraTimeValueString.
        /// </summary>
        public static JProperty BuildTimeTrackingProperty(string id, object value, FieldMeta fieldMeta)
        {
            var psObject = (System.Management.Automation.PSObject)ChangeType(value, typeof(System.Management.Automation.PSObject));

            if (psObject.Properties["OriginalEstimate"] == null)
            {
                throw new ApplicationException($"Invalid field value for {id}. PSObject must contain an OrginalEstimate property containing a TimeSpan");
            }

            if (psObject.Properties["RemainingEstimate"] == null)
            {
                throw new ApplicationException($"Invalid field value for {id}. PSObject must contain a RemainingEstimate property containing a TimeSpan");
            }

            var originalEstimate = (System.TimeSpan)ChangeType(psObject.Properties["OriginalEstimate"].Value, typeof(System.TimeSpan));
            var remainingEstimate = (System.TimeSpan)ChangeType(psObject.Properties["RemainingEstimate"].Value, typeof(System.TimeSpan));

            var timeObject = new JObject(new JProperty("originalEstimate", originalEstimate.ToJiraTimeValueString()),
                                         new JProperty("remainingEstimate", remainingEstimate.ToJiraTimeValueString()));


            return new JProperty(id, timeObject);
        }

        /// <summary>
        /// Null gives an empty array and a non-array value gives a one-element array. An array is
        /// cast to object[] and each element is converted to string with the generic ChangeType.
        /// </summary>
        public static string[] ConvertToStringArray(object value)
        {
            if (value == null)
            {
                return new string[] { };
            }

            if (!value.GetType().IsArray)
            {
                return new[] {ChangeType<string>(value)};
            }

            return ((object[])value).Select(ChangeType<string>).ToArray();
        }

        /// <summary>
        /// Option, component and version items are each looked up among the allowed values and sent
        /// as {"id": ...}. When one does not match, an ApplicationException lists the allowed Value
        /// entries. User and group items become {"name": ...} and string items plain strings, and
        /// any other item kind gives an empty array.
        /// </summary>
        public static JProperty BuildArrayProperty(string id, object value, FieldMeta fieldMeta)
        {
            var jsonArray = new JArray();

            var stringArray = ConvertToStringArray(value);

            switch (fieldMeta.Schema.Items)
            {
                case "option":
                case "component":
                case "version":

                    foreach (var stringValue in stringArray)
                    {
                        var allowedValue = fieldMeta.GetAllowedValueId(stringValue);

                        if (allowedValue == null)
                        {
                            throw new ApplicationException($"The value: {stringValue} is not a valid value for the field: {fieldMeta.Name}. Valid values are: {string.Join(", ", fieldMeta.AllowedValues.Select(x => x.Value))}." );
                        }

                        jsonArray.Add(new JObject(new JProperty("id", allowedValue)));
                    }

                    break;
                case "user":
                case "group":

                    // Groups, and users outside Cloud, inside arrays are sent by name.
                    foreach (var stringValue in stringArray)
                    {
                        jsonArray.Add(new JObject(new JProperty("name", stringValue)));
                    }
                    break;
                case "string":

                    foreach (var stringValue in stringArray)
                    {
                        jsonArray.Add(new JValue(stringValue));
                    }
                    break;
            }

            return new JProperty(id, jsonArray);
        }

        /// <summary>
        /// Passes the invariant culture to the shared converter.
        /// </summary>
        private static object ChangeType(object value, Type conversionType)
        {
            return ValueConverter.Convert(value, conversionType, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Used by ConvertToStringArray, and unlike the overload above it passes no culture.
        /// </summary>
        private static T ChangeType<T>(object value)
        {
            return ValueConverter.Convert<T>(value);
        }
    }
}
