/*
 * Turns a runtime hashtable of ticket values into a dictionary of ticket fields. Each known key is
 * lowercased, and its value is coerced through ZendeskValueConverter to the type that field needs.
 * Keys of the form custom_field_{id} are collected into a custom_fields list of CustomField
 * objects, each typed by looking up that field's type among the account's ticket fields. The
 * ticket fields are fetched on first need and then reused. Any other key throws, so callers may
 * pass only supported field names.
 */
namespace Evmeto.Zendesk.Domain
{
    using Evmeto.Zendesk.Library.Domain;
    using Evmeto.Zendesk.Library.Helpers;
    using Evmeto.Zendesk.Library.Model;
    using UserInfo = Evmeto.Zendesk.Library.Model.Ticket.UserInfo;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Extensions;

    public class ZendeskRuntimeMapper
    {
        private readonly IZendeskClient _zendeskClient;
        private readonly ZendeskValueConverter _valueConverter;
        /// <summary>
        /// Filled on first use by TicketFields and kept for the mapper's lifetime, so fields added
        /// to the account afterwards are not seen by this instance.
        /// </summary>
        private IList<TicketField> _ticketFields;

        public ZendeskRuntimeMapper(IZendeskClient zendeskClient)
        {
            _zendeskClient = zendeskClient ?? throw new ArgumentNullException(nameof(zendeskClient));
            _valueConverter = new ZendeskValueConverter();
        }

        public IDictionary<string, object> ConvertToTicketDictionary(global::System.Collections.Hashtable values)
        {
            return ConvertToTicketDictionary(values.ToDictionary<string, object>());
        }

        /// <summary>
        /// Keys are lowercased before matching, so Subject and SUBJECT both land under subject.
        /// When two keys collapse to the same name, the value enumerated last wins.
        /// </summary>
        private IDictionary<string, object> ConvertToTicketDictionary(IDictionary<string, object> values)
        {
            var result = new Dictionary<string, object>();
            foreach (var kvp in values)
            {
                var key = kvp.Key.ToLower();

                switch (key)
                {
                    case "additional_collaborators":
                        result[key] = ConvertToStringArray(kvp.Value);
                        break;

                    case "assignee_email":
                        result[key] = ConvertToString(kvp.Value);
                        break;

                    case "assignee_id":
                        result[key] = ConvertToLongNullable(kvp.Value);
                        break;

                    case "brand_id":
                        result[key] = ConvertToLongNullable(kvp.Value);
                        break;

                    case "collaborator_ids":
                        result[key] = ConvertToLongArray(kvp.Value);
                        break;

                    case "collaborators":
                        result[key] = ConvertToStringArray(kvp.Value);
                        break;

                    case "comment":
                        // The comment becomes an object with only its body set, taken from the
                        // given text.
                        result[key] = new Comment { Body = ConvertToString(kvp.Value) };
                        break;

                    case "due_at":
                        // A DateTime whose kind is unspecified is taken as local time when it
                        // becomes a DateTimeOffset.
                        result[key] = ConvertToDateTimeOffsetNullable(kvp.Value);
                        break;

                    case "external_id":
                        result[key] = ConvertToString(kvp.Value);
                        break;

                    case "email_cc_ids":
                        // The id form and the address form of CCs, like those of followers, write
                        // to the same result key. When both are given, the one enumerated later
                        // replaces the other instead of merging with it.
                        result["email_ccs"] = ConvertToUserInfoList(kvp.Value, id => new UserInfo { UserId = id });
                        break;

                    case "email_ccs":
                        result[key] = ConvertToUserInfoList(kvp.Value, email => new UserInfo { UserEmail = email });
                        break;

                    case "follower_ids":
                        result["followers"] = ConvertToUserInfoList(kvp.Value, id => new UserInfo { UserId = id });
                        break;

                    case "followers":
                        result[key] = ConvertToUserInfoList(kvp.Value, email => new UserInfo { UserEmail = email });
                        break;

                    case "group_id":
                        result[key] = ConvertToLongNullable(kvp.Value);
                        break;

                    case "organization_id":
                        result[key] = ConvertToLongNullable(kvp.Value);
                        break;

                    case "priority":
                        result[key] = ConvertToString(kvp.Value);
                        break;

                    case "problem_id":
                        result[key] = ConvertToLongNullable(kvp.Value);
                        break;

                    case "recipient":
                        result[key] = ConvertToString(kvp.Value);
                        break;

                    case "requester_id":
                        result[key] = ConvertToLongNullable(kvp.Value);
                        break;

                    case "status":
                        result[key] = ConvertToString(kvp.Value);
                        break;

                    case "subject":
                        result[key] = ConvertToString(kvp.Value);
                        break;

                    case "submitter_id":
                        result[key] = ConvertToLongNullable(kvp.Value);
                        break;

                    case "tags":
                        result[key] = ConvertToStringArray(kvp.Value);
                        break;

                    case "ticket_form_id":
                        result[key] = ConvertToLongNullable(kvp.Value);
                        break;

                    case "type":
                        result[key] = ConvertToString(kvp.Value);
                        break;

                    case "via_followup_source_id":
                        result[key] = ConvertToLongNullable(kvp.Value);
                        break;

                    default:
                        // The pattern runs on the original key, not the lowercased one, and it is
                        // unanchored and case-sensitive. custom_field_360 gives field id 360,
                        // while Custom_Field_360 does not match and throws as an unsupported
                        // field. A suffix that is not a number makes Convert.ToInt64 throw a
                        // FormatException.
                        var customFieldMatches = Regex.Matches(kvp.Key, @"custom_field_(.*)");
                        if (customFieldMatches.Count > 0)
                        {
                            var fieldId = Convert.ToInt64(customFieldMatches[0].Groups[1].Value);
                            AddCustomField(result, fieldId, kvp.Value);
                        }
                        else
                        {
                            throw ExceptionFactory.FieldNotSupported(kvp.Key);
                        }

                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// A field id not found among the account's ticket fields is dropped without an error. The
        /// custom_fields list is created for the first accepted field, and each later one is
        /// appended to it.
        /// </summary>
        private void AddCustomField(IDictionary<string, object> ticket, long customFieldId, object value)
        {
            var customField = CreateCustomField(customFieldId, value);
            if (customField == null)
            {
                return;
            }

            if (!ticket.ContainsKey("custom_fields"))
            {
                ticket["custom_fields"] = new List<CustomField>();
            }

            ((List<CustomField>)ticket["custom_fields"]).Add(customField);
        }

        private CustomField CreateCustomField(long fieldId, object value)
        {
            // The first custom field key triggers the ticket field fetch, and later keys reuse the
            // cached list.
            var zendeskTicketField = TicketFields.FirstOrDefault(field => field.Id == fieldId);
            if (zendeskTicketField == null)
            {
                return null;
            }

            var customField = new CustomField { Id = fieldId };

            // A null value still yields an entry whose value is null, and this happens before the
            // field type is checked.
            if (value == null)
            {
                customField.Value = null;
                return customField;
            }

            switch (zendeskTicketField.Type)
            {
                case "text":
                case "textarea":
                case "regexp":
                case "tagger":
                case "partialcreditcard":
                    customField.Value = ConvertToString(value);
                    break;

                case "checkbox":
                    customField.Value = ConvertToBoolean(value);
                    break;

                case "date":
                    // Only the day is kept, written as year-month-day under the invariant culture.
                    // A DateTimeOffset with a non-zero offset is first moved to this machine's
                    // local time, which can change the day that is written.
                    customField.Value = ConvertToDateTime(value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;

                case "integer":
                case "decimal":
                    // Numeric fields are passed on as strings, not as numbers.
                    customField.Value = ConvertToString(value);
                    break;

                case "multiselect":
                    // A single value becomes a one-element array, and an array is converted
                    // element by element.
                    customField.Value = ConvertToStringArray(value);
                    break;

                default:
                    // Any other field type throws instead of being sent unconverted.
                    throw ExceptionFactory.FieldTypeSupported(zendeskTicketField.Type);
            }

            return customField;
        }

        private IList<TicketField> TicketFields
        {
            get { return _ticketFields ?? (_ticketFields = _zendeskClient.GetTicketFields()); }
        }

        private List<UserInfo> ConvertToUserInfoList(object value, Func<long, UserInfo> userInfoCreator)
        {
            // Null stays null rather than becoming an empty list. A single id such as 42 becomes a
            // one-element list holding one UserInfo with UserId 42.
            return value != null ? ConvertToLongArray(value).Select(userInfoCreator).ToList() : null;
        }

        private List<UserInfo> ConvertToUserInfoList(object value, Func<string, UserInfo> userInfoCreator)
        {
            // Same shape for string values, used for the address forms of CCs and followers.
            return value != null ? ConvertToStringArray(value).Select(userInfoCreator).ToList() : null;
        }

        private string ConvertToString(object value)
        {
            // A null value passes through as null.
            return (string)_valueConverter.Convert(value, typeof(string));
        }

        private bool ConvertToBoolean(object value)
        {
            return (bool)_valueConverter.Convert(value, typeof(bool));
        }

        private bool? ConvertToBooleanNullable(object value)
        {
            return value != null ? ConvertToBoolean(value) : (bool?)null;
        }

        private long ConvertToLong(object value)
        {
            return (long)_valueConverter.Convert(value, typeof(long));
        }

        private long? ConvertToLongNullable(object value)
        {
            // The null check comes first because the converter returns null for null, and unboxing
            // that into a long would throw.
            return value != null ? ConvertToLong(value) : (long?)null;
        }

        private DateTimeOffset ConvertToDateTimeOffset(object value)
        {
            return (DateTimeOffset)_valueConverter.Convert(value, typeof(DateTimeOffset));
        }

        private DateTimeOffset? ConvertToDateTimeOffsetNullable(object value)
        {
            return value != null ? ConvertToDateTimeOffset(value) : (DateTimeOffset?)null;
        }

        private DateTime ConvertToDateTime(object value)
        {
            return (DateTime)_valueConverter.Convert(value, typeof(DateTime));
        }

        private long[] ConvertToLongArray(object value)
        {
            return (long[])_valueConverter.Convert(value, typeof(long[]));
        }

        private string[] ConvertToStringArray(object value)
        {
            return (string[])_valueConverter.Convert(value, typeof(string[]));
        }

    }
}
