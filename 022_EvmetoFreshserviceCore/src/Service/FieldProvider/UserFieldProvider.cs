/*
 * Supplies read-only descriptor sets for requesters and agents. Each set is built from a shared
 * list of common user fields followed by the fields specific to that role. Every descriptor sets
 * only CanGet, so none can be created or updated through these lists. The per-call lists are new,
 * but the FieldInfo objects in them are shared between calls and between both roles.
 */
using System;
using System.Collections.Generic;
using Evmeto.Freshservice.Core.Data;

namespace Evmeto.Freshservice.Core.Service.FieldProvider
{
    internal class UserFieldProvider
    {
        /// <summary>
        /// Requester-only fields. The id field is labeled RequesterId, and the email is stored
        /// under primary_email.
        /// </summary>
        private static readonly IList<FieldInfo> RequesterFields =
            new List<FieldInfo>
            {
                new FieldInfo
                {
                    Name = "id",
                    Label = "RequesterId",
                    Type = typeof(long),
                    CanGet = true,
                    Description = "Requester unique ID."
                },
                new FieldInfo
                {
                    Name = "primary_email",
                    Label = "Email",
                    Type = typeof(string),
                    CanGet = true,
                    Description = "User email."
                }
            };

        /// <summary>
        /// Agent-only fields. The id field is labeled AgentId, and the email is stored under email
        /// rather than primary_email.
        /// </summary>
        private static readonly IList<FieldInfo> AgentFields =
            new List<FieldInfo>
            {
                new FieldInfo
                {
                    Name = "id",
                    Label = "AgentId",
                    Type = typeof(long),
                    CanGet = true,
                    Description = "Agent unique ID."
                },
                new FieldInfo
                {
                    Name = "occasional",
                    Label = "Occasional",
                    Type = typeof(bool),
                    CanGet = true,
                    Description = "Indicates if agent is occasional or full-time."
                },
                new FieldInfo
                {
                    Name = "email",
                    Label = "Email",
                    Type = typeof(string),
                    CanGet = true,
                    Description = "User email."
                }
            };

        /// <summary>
        /// Fields common to both roles, placed first in each combined list. None of them is named
        /// id or labeled Email, so role-specific entries never collide with them in a name or label
        /// lookup.
        /// </summary>
        private static readonly IList<FieldInfo> UserFields =
            new List<FieldInfo>
            {
                new FieldInfo
                {
                    Name = "active",
                    Label = "Active",
                    Type = typeof(bool),
                    CanGet = true,
                    Description = "Indicates if user is active."
                },
                new FieldInfo
                {
                    Name = "address",
                    Label = "Address",
                    Type = typeof(string),
                    CanGet = true,
                    Description = "User address."
                },
                new FieldInfo
                {
                    Name = "created_at",
                    Label = "Created",
                    Type = typeof(DateTime),
                    CanGet = true,
                    Description = "Time when user was created."
                },
                new FieldInfo
                {
                    Name = "external_id",
                    Label = "ExternalId",
                    Type = typeof(string),
                    CanGet = true,
                    Description = "User external ID."
                },
                new FieldInfo
                {
                    Name = "first_name",
                    Label = "FirstName",
                    Type = typeof(string),
                    CanGet = true,
                    Description = "User first name."
                },
                new FieldInfo
                {
                    Name = "job_title",
                    Label = "JobTitle",
                    Type = typeof(string),
                    CanGet = true,
                    Description = "User job title."
                },
                new FieldInfo
                {
                    Name = "language",
                    Label = "Language",
                    Type = typeof(string),
                    CanGet = true,
                    Description = "User language."
                },
                new FieldInfo
                {
                    Name = "last_name",
                    Label = "LastName",
                    Type = typeof(string),
                    CanGet = true,
                    Description = "User last name."
                },
                new FieldInfo
                {
                    Name = "mobile_phone_number",
                    Label = "MobilePhone",
                    Type = typeof(string),
                    CanGet = true,
                    Description = "User mobile phone number."
                },
                new FieldInfo
                {
                    Name = "work_phone_number",
                    Label = "WorkPhone",
                    Type = typeof(string),
                    CanGet = true,
                    Description = "User work phone number."
                },
                new FieldInfo
                {
                    Name = "time_zone",
                    Label = "TimeZone",
                    Type = typeof(string),
                    CanGet = true,
                    Description = "User time zone."
                },
                new FieldInfo
                {
                    Name = "updated_at",
                    Label = "Updated",
                    Type = typeof(DateTime),
                    CanGet = true,
                    Description = "Time when user was created."
                },
            };


        /// <summary>
        /// Returns a new list of the common fields followed by the requester fields. Adding to or
        /// removing from the result leaves the static lists unchanged.
        /// </summary>
        internal static IList<FieldInfo> GetRequesterFields()
        {
            var fields = new List<FieldInfo>();
            fields.AddRange(UserFields);
            fields.AddRange(RequesterFields);
            return fields;
        }

        /// <summary>
        /// Same layout as GetRequesterFields, with agent fields appended instead.
        /// </summary>
        internal static IList<FieldInfo> GetAgentFields()
        {
            var fields = new List<FieldInfo>();
            fields.AddRange(UserFields);
            fields.AddRange(AgentFields);
            return fields;
        }
    }
}
