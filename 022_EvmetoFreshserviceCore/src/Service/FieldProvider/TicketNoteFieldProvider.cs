/*
 * Supplies a fixed descriptor set for ticket notes. Body is the only required field. The user_id
 * and notify_emails fields can be set only on create, and id, body_text and to_emails can only be
 * retrieved. Because notify_emails is typed string[], InputMapper wraps a single string into a
 * one-element array.
 */
using System.Collections.Generic;
using Evmeto.Freshservice.Core.Data;

namespace Evmeto.Freshservice.Core.Service.FieldProvider
{
    public class TicketNoteFieldProvider
    {
        /// <summary>
        /// Both notify_emails and to_emails carry the label NotifyEmails. A first-match lookup by
        /// label, as in InputMapper.GetField, therefore resolves that label to notify_emails, which
        /// comes earlier; to_emails is reachable only by its API name.
        /// </summary>
        private static readonly IList<FieldInfo> StaticFields =
            new List<FieldInfo>
            {
                new FieldInfo
                {
                    Name = "id",
                    Label = "Id",
                    Type = typeof(long),
                    CanGet = true,
                    CanUpdate = false,
                    CanCreate = false,
                    Description = "Ticket note unique ID"
                },
                new FieldInfo
                {
                    Name = "body_text",
                    Label = "BodyText",
                    Type = typeof(string),
                    CanGet = true,
                    CanUpdate = false,
                    CanCreate = false,
                    Description = "Note body text"
                },
                new FieldInfo
                {
                    Name = "body",
                    Label = "Body",
                    Type = typeof(string),
                    CanGet = true,
                    CanUpdate = true,
                    CanCreate = true,
                    Description = "Note body",
                    Required = true
                },
                new FieldInfo
                {
                    Name = "private",
                    Label = "Private",
                    Type = typeof(bool),
                    CanGet = true,
                    CanUpdate = true,
                    CanCreate = true,
                    Description = "Specifies if the note is private or public."
                },
                new FieldInfo
                {
                    Name = "incoming",
                    Label = "Incoming",
                    Type = typeof(bool),
                    CanGet = true,
                    CanUpdate = true,
                    CanCreate = true,
                    Description = "Specifies if the note should appear as being created from the outside."
                },
                new FieldInfo
                {
                    Name = "user_id",
                    Label = "UserId",
                    Type = typeof(long),
                    CanGet = true,
                    CanUpdate = false,
                    CanCreate = true,
                    Description = "ID of the user who creates the note."
                },
                new FieldInfo
                {
                    Name = "notify_emails",
                    Label = "NotifyEmails",
                    Type = typeof(string[]),
                    CanGet = false,
                    CanUpdate = false,
                    CanCreate = true,
                    Description = "Email addresses of agents/users who need to be notified about this note."
                },
                new FieldInfo
                {
                    Name = "to_emails",
                    Label = "NotifyEmails",
                    Type = typeof(string[]),
                    CanGet = true,
                    CanUpdate = false,
                    CanCreate = false,
                    Description = "Email addresses of agents/users who need to be notified about this note."
                },
            };

        /// <summary>
        /// Returns the same list instance on every call, so a change a caller makes to it affects
        /// all later callers.
        /// </summary>
        public static IList<FieldInfo> GetTicketNoteFields()
        {
            return StaticFields;
        }
    }
}
