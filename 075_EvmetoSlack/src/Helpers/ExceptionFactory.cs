/*
 * Turns a failed Slack Web API response into an exception whose message describes the error code.
 * It also builds the exception for a missing connection setting. `FromResponse` asks `LookupError`
 * for a description, which comes from one of three places, checked in order: a table of codes for
 * the response's type, then a table of codes shared across all methods, and if neither has the
 * code, the raw code passed through `ToSentenceCase`. Both tables are static readonly
 * dictionaries. They are filled once when the class is first used and are only read after that, so
 * lookups share no changing state between calls.
 */
using System;
using System.Collections.Generic;
using Evmeto.Slack.Client.Response;
using Evmeto.Slack.Models;

namespace Evmeto.Slack.Helpers
{
    /// <summary>
    /// Stateless apart from its two lookup tables. Its methods return exceptions instead of
    /// throwing them, so the caller decides where the throw happens.
    /// </summary>
    public static class ExceptionFactory
    {
        /// <summary>
        /// Maps a response type to that method's own error codes and descriptions. A code found
        /// here wins over the same code in `CommonErrors`. For example, "channel_not_found" on a
        /// `ConversationsRepliesResponse` gives "Value for channel was missing or invalid." here,
        /// instead of the shared wording. The entries use index-initializer syntax (`[key] =
        /// value`), so a repeated key in one inner dictionary would silently replace the earlier
        /// entry instead of throwing at startup. Keys are compared with the default ordinal,
        /// case-sensitive string comparer, so a code must match the response's error text exactly.
        /// </summary>
        private static readonly IDictionary<Type, IDictionary<string, string>> Errors = new Dictionary<Type, IDictionary<string, string>>
        {
            [typeof(ChatDeleteResponse)] = new Dictionary<string, string>
            {
                ["broadcast_delete_fail"] = "broadcast delete fail (generated)",
                ["channel_not_found"] = "Value passed for channel was invalid.",
                ["cant_delete_message"] = "Authenticated user does not have permission to delete this message.",
                ["compliance_exports_prevent_deletion"] = "Compliance exports are on, messages can not be deleted",
                ["external_channel_migrating"] = "Channel is undergoing active migration",
                ["delete_failed"] = "delete failed (generated)",
                ["invalid_json"] = "The method was called via a `POST` request with `Content-Type` `application/json`, but the body was not valid JSON.",
                ["invalid_post_type"] = "The method was called via a POST request, but the specified Content-Type was invalid.Valid types are: application/json application/x-www-form-urlencoded multipart/form-data text/plain.",
                ["json_not_object"] = "The method was called via a `POST` request a valid JSON body, but the JSON value was not an object.",
                ["message_not_found"] = "No message exists with the requested timestamp.",
                ["not_in_channel"] = "Cannot post user messages to a channel they are not in"
            },
            [typeof(ChatPostEphemeralResponse)] = new Dictionary<string, string>
            {
                ["restricted_action"] = "A workspace preference prevents the authenticated user from posting.",
                ["too_many_attachments"] = "Too many attachments were provided with this message. A maximum of 100 attachments are allowed on a message.",
                ["is_archived"] = "Channel has been archived.",
                ["channel_not_found"] = "Value passed for channel was invalid.",
                ["msg_too_long"] = "Message text is too long.",
                ["no_text"] = "No message text provided.",
                ["user_not_in_channel"] = "Intended recipient is not in the specified channel."
            },
            [typeof(ChatPostMessageResponse)] = new Dictionary<string, string>
            {
                ["channel_not_found"] = "Value passed for channel was invalid.",
                ["duplicate_channel_not_found"] = "Channel associated with client_msg_id was invalid.",
                ["duplicate_message_not_found"] = "No duplicate message exists associated with client_msg_id.",
                ["not_in_channel"] = "Cannot post user messages to a channel they are not in.",
                ["is_archived"] = "Channel has been archived.",
                ["msg_too_long"] = "Message text is too long.",
                ["no_text"] = "No message text provided",
                ["rate_limited"] = "Application has posted too many messages, read the Rate Limit documentation for more information",
                ["restricted_action"] = "A workspace preference prevents the authenticated user from posting.",
                ["restricted_action_read_only_channel"] = "Cannot post any message into a read-only channel.",
                ["restricted_action_thread_only_channel"] = "Cannot post top-level messages into a thread-only channel.",
                ["restricted_action_non_threadable_channel"] = "Cannot post thread replies into a non_threadable channel.",
                ["restricted_action_thread_locked"] = "Cannot post replies to a thread that has been locked by admins.",
                ["too_many_attachments"] = "Too many attachments were provided with this message. A maximum of 100 attachments are allowed on a message.",
                ["too_many_contact_cards"] = "Too many contact_cards were provided with this message. A maximum of 10 contact cards are allowed on a message."
            },
            [typeof(ChatScheduleMessageResponse)] = new Dictionary<string, string>
            {
                ["invalid_time"] = "Value passed for post_time was invalid.",
                ["time_in_past"] = "Value passed for post_time was in the past.",
                ["time_too_far"] = "Value passed for post_time was too far into the future.",
                ["message_not_found"] = "No message exists with the requested timestamp.",
                ["cant_update_message"] = "Authenticated user does not have permission to update this message.",
                ["cant_broadcast_message"] = "Unable to broadcast this message.",
                ["channel_not_found"] = "Value passed for channel was invalid.",
                ["team_not_found"] = "Team associated with the message and channel could not be found.",
                ["edit_window_closed"] = "The message cannot be edited due to the team message edit settings.",
                ["msg_too_long"] = "Message text is too long",
                ["too_many_attachments"] = "Too many attachments were provided with this message. A maximum of 100 attachments are allowed on a message.",
                ["no_dual_broadcast_content_update"] = "Can't broadcast an old reply and update the content at the same time.",
                ["no_text"] = "No message text provided.",
                ["as_user_not_supported"] = "The as_user parameter does not function with workspace apps.",
                ["is_inactive"] = "The message cannot be edited within a frozen, archived or deleted channel.",
                ["invalid_blocks"] = "The blocks were invalid for the requesting user.",
                ["invalid_attachments"] = "The attachments were invalid.",
                ["external_channel_migrating"] = "The channel is in the process of migrating and so the message cannot be updated at this time.",
                ["slack_connect_file_link_sharing_blocked"] = "Admin has disabled Slack File sharing in all Slack Connect communications",
                ["metadata_too_large"] = "Metadata exceeds size limit"
            },
            [typeof(ChatUpdateResponse)] = new Dictionary<string, string>
            {
                ["message_not_found"] = "No message exists with the requested timestamp.",
                ["cant_update_message"] = "Authenticated user does not have permission to update this message.",
                ["cant_broadcast_message"] = "Unable to broadcast this message.",
                ["team_not_found"] = "Team associated with the message and channel could not be found.",
                ["edit_window_closed"] = "The message cannot be edited due to the team message edit settings.",
                ["msg_too_long"] = "Message text is too long",
                ["too_many_attachments"] = "Too many attachments were provided with this message. A maximum of 100 attachments are allowed on a message.",
                ["no_dual_broadcast_content_update"] = "Can't broadcast an old reply and update the content at the same time.",
                ["no_text"] = "No message text provided.",
                ["as_user_not_supported"] = "The as_user parameter does not function with workspace apps.",
                ["is_inactive"] = "The message cannot be edited within a frozen, archived or deleted channel.",
                ["invalid_blocks"] = "The blocks were invalid for the requesting user.",
                ["invalid_attachments"] = "The attachments were invalid.",
                ["external_channel_migrating"] = "The channel is in the process of migrating and so the message cannot be updated at this time.",
                ["slack_connect_file_link_sharing_blocked"] = "Admin has disabled Slack File sharing in all Slack Connect communications",
                ["metadata_too_large"] = "Metadata exceeds size limit"
            },
            [typeof(ConversationsArchiveResponse)] = new Dictionary<string, string>
            {
                ["channel_not_found"] = "Value passed for channel was invalid.",
                ["already_archived"] = "Channel has already been archived.",
                ["cant_archive_general"] = "You cannot archive the general channel.",
                ["restricted_action"] = "A team preference prevents the authenticated user from archiving.",
                ["method_not_supported_for_channel_type"] = "This type of conversation cannot be used with this method."
            },
            [typeof(ConversationsCloseResponse)] = new Dictionary<string, string>
            {
                ["channel_not_found"] = "Value passed for channel was invalid.",
                ["user_does_not_own_channel"] = "Calling user does not own this DM channel.",
                ["method_not_supported_for_channel_type"] = "This type of conversation cannot be used with this method."
            },
            [typeof(ConversationsCreateResponse)] = new Dictionary<string, string>
            {
                ["name_taken"] = "A channel cannot be created with the given name.",
                ["restricted_action"] = "A team preference prevents the authenticated user from creating channels.",
                ["no_channel"] = "Value passed for name was empty.",
                ["invalid_name_required"] = "Value passed for name was empty.",
                ["invalid_name_punctuation"] = "Value passed for name contained only punctuation.",
                ["invalid_name_maxlength"] = "Value passed for name exceeded max length.",
                ["invalid_name_specials"] = "Value passed for name contained unallowed special characters or upper case characters.",
                ["invalid_name"] = "Value passed for name was invalid.",
                ["too_many_convos_for_team"] = "The workspace has exceeded its limit of public and private channels.",
                ["too_many_convos_for_app_on_team"] = "This app has exceeded its per-workspace limit of public and private channels.",
                ["cannot_create_channel"] = "This channel is unable to be created.",
                ["missing_argument"] = "A required argument is missing.",
                ["invalid_users"] = "Value passed for `user_ids` was empty or invalid.",
                ["user_not_found"] = "One or more users in `user_ids` was not found.",
                ["grpc_getChannelsTS_fail"] = "grpc getChannelsTS fail",
                ["invalid_emoji_not_allowed"] = "Invalid emoji not allowed",
                ["grpc_sendChannelMessage_fail"] = "grpc sendChannelMessage fail"
            },
            [typeof(ConversationsHistoryResponse)] = new Dictionary<string, string>
            {
                ["pagination_not_available"] = "Pagination does not currently function on Enterprise Grid workspaces.",
                ["invalid_ts_latest"] = "Value passed for latest was invalid",
                ["invalid_ts_oldest"] = "Value passed for oldest was invalid"
            },
            [typeof(ConversationsRepliesResponse)] = new Dictionary<string, string>
            {
                ["channel_not_found"] = "Value for channel was missing or invalid.",
                ["thread_not_found"] = "Value for ts was missing or invalid.",
                ["missing_scope"] = "The token used is not granted the specific scope permissions required to complete this request.",
                ["invalid_cursor"] = "Value passed for cursor was not valid or is no longer valid.",
                ["invalid_ts_latest"] = "Value passed for latest was invalid.",
                ["invalid_ts_oldest"] = "Value passed for oldest was invalid.",
                ["invalid_metadata_filter_keys"] = "Value passed for metadata_keys_to_include was invalid. Must be valid json array of strings."
            },
            [typeof(ConversationsListResponse)] = new Dictionary<string, string>
            {
                ["method_not_supported_for_channel_type"] = "This type of conversation cannot be used with this method."
            },
            [typeof(ConversationsOpenResponse)] = new Dictionary<string, string>
            {
                ["user_not_visible"] = "The calling user is restricted from seeing the requested user.",
                ["user_disabled"] = "A specified user has been disabled.",
                ["users_list_not_supplied"] = "Missing users in request",
                ["not_enough_users"] = "Needs at least 2 users to open",
                ["too_many_users"] = "Needs at most 8 users to open",
                ["method_not_supported_for_channel_type"] = "This type of conversation cannot be used with this method.",
                ["invalid_user_combination"] = "To message people from multiple organizations, those organizations must be in at least one channel together."
            },
            [typeof(TeamInfoResponse)] = new Dictionary<string, string>
            {
                ["team_not_on_enterprise"] = "Cannot query team by domain because team is not on an enterprise.",
                ["team_not_found"] = "The team was not found.",
                ["user_removed_from_team"] = "The user was removed from the team",
                ["fail_to_get_teams_for_restricted_user"] = "Failed to get teams for restricted user.",
                ["org_not_found"] = "The org was not found.",
                ["missing_user"] = "The user was not found.",
                ["enterprise_not_found"] = "The enterprise was not found."
            },
            [typeof(UsersListResponse)] = new Dictionary<string, string>
            {
                ["team_not_found"] = "The team_id was not found.",
                ["feature_not_enabled"] = "The Admin APIs feature is not enabled for this team."
            },
            [typeof(UserGroupsListResponse)] = new Dictionary<string, string>
            {
                ["plan_upgrade_required"] = "This workspace does not have access to User Groups, as that feature is only available on Standard and above plans."
            }
        };

        /// <summary>
        /// Fallback descriptions for codes that any method may return; it is used only when the
        /// per-type table has no entry for the response type or for the code. Matching is exact and
        /// case-sensitive. For example, "ratelimited" is listed here, while "rate_limited" appears
        /// only in the `ChatPostMessageResponse` table, so each spelling resolves only where it is
        /// listed. Some codes also appear in per-type tables with the same text; in those cases
        /// both paths produce the same message.
        /// </summary>
        private static readonly Dictionary<string, string> CommonErrors = new Dictionary<string, string>
        {
            ["accesslimited"] = "Access to this method is limited on the current network",
            ["account_inactive"] = "Authentication token is for a deleted user or workspace when using a bot token.",
            ["as_user_not_supported"] = "The as_user parameter does not function with workspace apps.",
            ["channel_not_found"] = "Value passed for channel was invalid.",
            ["deprecated_endpoint"] = "The endpoint has been deprecated.",
            ["ekm_access_denied"] = "Administrators have suspended the ability to post a message.",
            ["enterprise_is_restricted"] = "The method cannot be called from an Enterprise.",
            ["fatal_error"] = "The server could not complete your operation(s) without encountering a catastrophic error. It's possible some aspect of the operation succeeded before the error was raised.",
            ["internal_error"] = "The server could not complete your operation(s) without encountering an error, likely due to a transient issue on our end.It's possible some aspect of the operation succeeded before the error was raised.",
            ["invalid_auth"] = "Some aspect of authentication cannot be validated. Either the provided token is invalid or the request originates from an IP address disallowed from making the request.",
            ["invalid_arguments"] = "The method was either called with invalid arguments or some detail about the arguments passed are invalid, which is more likely when using complex arguments like blocks or attachments.",
            ["invalid_arg_name"] = "The method was passed an argument whose name falls outside the bounds of accepted or expected values.This includes very long names and names with non-alphanumeric characters other than _.If you get this error, it is typically an indication that you have made a very malformed API call.",
            ["invalid_array_arg"] = "The method was passed an array as an argument. Please only input valid strings.",
            ["invalid_charset"] = "The method was called via a POST request, but the charset specified in the Content-Type header was invalid. Valid charset names are: utf-8 iso-8859-1.",
            ["invalid_cursor"] = "Value passed for cursor was not valid or is no longer valid.",
            ["invalid_form_data"] = "The method was called via a POST request with Content-Type application/x-www-form-urlencoded or multipart/form-data, but the form data was either missing or syntactically invalid.",
            ["invalid_json"] = "The method was called via a POST request withh Content-Type 'appliaction/json', but the body was not valid JSON",
            ["invalid_post_type"] = "The method was called via a POST request, but the specified Content-Type was invalid.Valid types are: application/json application/x-www-form-urlencoded multipart/form-data text/plain.",
            ["json_not_object"] = "The method was called via a POST request with a valid JSON body, but the value was not a JSON object",
            ["method_deprecated"] = "The method has been deprecated.",
            ["missing_argument"] = "A required argument is missing.",
            ["missing_scope"] = "The token used is not granted the specific scope permissions required to complete this request.",
            ["missing_post_type"] = "The method was called via a POST request and included a data payload, but the request did not include a Content-Type header.",
            ["not_authed"] = "No authentication token provided.",
            ["no_permission"] = "The workspace token used in this request does not have the permissions necessary to complete the request.Make sure your app is a member of the conversation it's attempting to post a message to.",
            ["not_allowed_token_type"] = "he token type used in this request is not allowed.",
            ["org_login_required"] = "The workspace is undergoing an enterprise migration and will not be available until migration is complete.",
            ["ratelimited"] = "The request has been ratelimited. Refer to the Retry-After header for when to retry the request.",
            ["request_timeout"] = "The method was called via a POST request, but the POST data was either missing or truncated.",
            ["service_unavailable"] = "The service is temporarily unavailable",
            ["slack_connect_file_link_sharing_blocked"] = "Admin has disabled Slack File sharing in all Slack Connect communications",
            ["team_access_not_granted"] = "The token used is not granted the specific workspace access required to complete this request.",
            ["team_added_to_org"] = "The workspace associated with your request is currently undergoing migration to an Enterprise Organization.Web API and other platform operations will be intermittently unavailable until the transition is complete.",
            ["token_revoked"] = "Authentication token is for a deleted user or workspace or the app has been removed when using a user token.",
            ["two_factor_setup_required"] = "Two factor setup is required.",
            ["upgrade_required"] = "The calling application needs to be upgraded.",
            ["unexpected_ekm_response_code"] = "Unexpected ekm response code",
            ["unable_to_make_ekm_request"] = "Unable to make ekm request",
            ["user_removed_from_team"] = "User removed from team",
            ["user_not_found"] = "The user was not found."
        };

        /// <summary>
        /// Builds the exception reported when a required connection field has no value. The field
        /// name is placed in single quotes in the message, so an empty name still yields a readable
        /// sentence with empty quotes.
        /// </summary>
        public static Exception MissingConnectionFieldException(string name)
        {
            // Returned, not thrown, so the call site controls the stack trace and can use `throw`
            // or wrap it as needed.
            return new InvalidConnectionException($"You must provide a value for the connection field '{name}'");
        }

        /// <summary>
        /// Produces a `RequestFailedException` for a response the caller has already found to be
        /// unsuccessful; this method does not check success itself. The type argument `T` selects
        /// the per-type table, so callers should invoke it with the concrete response type. A
        /// response passed through a `SlackResponse`-typed variable infers `T` as `SlackResponse`,
        /// which has no table entry, so only the shared descriptions can match.
        /// </summary>
        public static Exception FromResponse<T>(T response) where T : SlackResponse
        {
            // A false result means neither table knows the code. In that case `result` carries no
            // usable description and the raw code is used instead.
            if (!ExceptionFactory.LookupError(response, out var result))
            {
                // Unknown codes are still reported, as the code text passed through
                // `ToSentenceCase`. The message is never empty as long as `Error` has content, and
                // new codes surface without a table update.
                return new RequestFailedException(response.Error.ToSentenceCase());
            }

            // Known codes get the descriptive sentence from whichever table matched first. The
            // per-type wording is chosen over the shared one when both exist.
            return new RequestFailedException(result);
        }

        /// <summary>
        /// Looks up the description for `response.Error` in the per-type table, then in the shared
        /// table, and returns true on the first hit. `Error` must be non-null:
        /// `Dictionary.TryGetValue` throws `ArgumentNullException` on a null key, so a response
        /// with no error code must not reach this method. On a miss in both tables, `result` ends
        /// up null, from the last `TryGetValue`, and the method returns false.
        /// </summary>
        public static bool LookupError<T>(T response, out string result) where T : SlackResponse
        {
            // `typeof(T)` is the compile-time type argument, not `response.GetType()`, so the
            // table chosen depends on how the call was written. The `&&` short-circuits: when the
            // type has no table, the inner lookup is skipped and control falls through to the
            // shared table. Example: a `ChatUpdateResponse` with "edit_window_closed" matches here
            // and returns true; the same response with "invalid_auth" misses here because that
            // table has no such key, and continues below.
            if (Errors.TryGetValue(typeof(T), out var candidates) && candidates.TryGetValue(response.Error, out result))
            {
                // `result` already holds the per-type description, assigned by the inner
                // `TryGetValue`.
                return true;
            }

            // Reached when the type has no table or its table lacks the code. The shared lookup
            // overwrites any null left in `result` by a failed per-type lookup, so the returned
            // bool and `result` always agree. Example: a `UsersListResponse` with "not_authed"
            // misses its two-entry table but finds "No authentication token provided." here and
            // returns true; a code found in neither table returns false with `result` null.
            return CommonErrors.TryGetValue(response.Error, out result);
        }
    }
}
