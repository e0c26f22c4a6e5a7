/*
 * Assembles the full set of ticket field descriptors in a fixed order. First come the standard
 * fields declared here, then custom descriptors derived from the ticket field definitions fetched
 * from the service, and finally choice lists filled in by ChoiceExtractor. A custom definition of
 * type nested_field expands into a parent descriptor followed by one child per nested field; each
 * child points back to the parent through ChoicesField and selects its choices by Level.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Evmeto.Freshservice.Core.Data;
using Evmeto.Freshservice.Core.Service.RestData;

namespace Evmeto.Freshservice.Core.Service.FieldProvider
{
    internal class TicketFieldProvider
    {
        /// <summary>
        /// Fixed channel options for the source field, pairing each display name with a numeric id.
        /// Because source has MapToId set, InputMapper turns a name such as Phone into 3.
        /// OutputMapper turns a read value back into Phone only when it is a boxed int 3, since
        /// matching uses object Equals. An id with no entry here, such as 11, passes through both
        /// mappers unchanged.
        /// </summary>
        private static readonly IList<Choice> SourceChoices =
            new List<Choice>
            {
                new Choice
                {
                    // These entries are flat: ChildChoices stays null and Level keeps its default
                    // of 0, whereas extracted choices start at Level 1.
                    Name = "Email",
                    Value = 1
                },
                new Choice
                {
                    Name = "Portal",
                    Value = 2
                },
                new Choice
                {
                    Name = "Phone",
                    Value = 3
                },
                new Choice
                {
                    Name = "Chat",
                    Value = 4
                },
                new Choice
                {
                    Name = "Feedback widget",
                    Value = 5
                },
                new Choice
                {
                    Name = "Yammer",
                    Value = 6
                },
                new Choice
                {
                    Name = "AWS Cloudwatch",
                    Value = 7
                },
                new Choice
                {
                    Name = "PagerDuty",
                    Value = 8
                },
                new Choice
                {
                    Name = "Walk-up",
                    Value = 9
                },
                new Choice
                {
                    Name = "Slack",
                    Value = 10
                },
                new Choice
                {
                    Name = "Workplace",
                    Value = 12
                },
                new Choice
                {
                    Name = "Employee Onboarding",
                    Value = 13
                },
                new Choice
                {
                    Name = "MS Teams",
                    Value = 15
                },
                new Choice
                {
                    Name = "Employee Offboarding",
                    Value = 18
                }
            };

        /// <summary>
        /// Standard descriptors. Most get their Choices at run time from the service field with the
        /// same name or ChoicesField; source alone carries a static list, which is replaced if a
        /// fetched source definition has choices. Category (Level 1), sub_category (Level 2) and
        /// item_category (Level 3) all read the category tree, each taking the choices at its own
        /// depth. The type field reads ticket_type. The fields impact, priority, source, status and
        /// urgency set MapToId, so their choice values are ids.
        /// </summary>
        private static readonly IList<FieldInfo> StaticFields =
            new List<FieldInfo>
            {
                new FieldInfo
                {
                    // Flags left out of an initializer default to false, so an entry that sets
                    // only CanGet, like assets, is retrieve-only. The Level of 1 on assets and
                    // category is not read by ChoiceExtractor, which consults Level only on child
                    // fields.
                    Name = "assets",
                    Label = "Assets",
                    Type = typeof(List<object>),
                    CanGet = true,
                    Description = "Ticket assets.",
                    Level = 1
                },
                new FieldInfo
                {
                    Name = "category",
                    Label = "Category",
                    Type = typeof(string),
                    CanGet = true,
                    CanUpdate = true,
                    CanCreate = true,
                    Description = "Ticket category.",
                    Level = 1
                },
                new FieldInfo
                {
                    Name = "created_at",
                    Label = "Created",
                    Type = typeof(DateTime),
                    CanGet = true,
                    Description = "Date and time when ticket was created."
                },
                new FieldInfo
                {
                    Name = "deleted",
                    Label = "Deleted",
                    Type = typeof(bool),
                    CanGet = true,
                    Description =
                        "True if the ticket is deleted/trashed. Deleted tickets will not be considered in any views except Deleted/Trash filter."
                },
                new FieldInfo
                {
                    Name = "department_id",
                    Label = "DepartmentId",
                    Type = typeof(long),
                    CanGet = true,
                    CanUpdate = true,
                    CanCreate = true,
                    Description = "Department ID for the ticket."
                },
                new FieldInfo
                {
                    Name = "description",
                    Label = "Description",
                    Type = typeof(string),
                    CanGet = true,
                    CanUpdate = true,
                    CanCreate = true,
                    Description = "HTML content of the ticket.",
                    Required = true
                },
                new FieldInfo
                {
                    Name = "description_text",
                    Label = "DescriptionText",
                    Type = typeof(string),
                    CanGet = true,
                    Description = "Ticket description."
                },
                new FieldInfo
                {
                    Name = "due_by",
                    Label = "DueBy",
                    Type = typeof(DateTime),
                    CanGet = true,
                    Description = "Ticket due-by time."
                },
                new FieldInfo
                {
                    Name = "id",
                    Label = "ID",
                    Type = typeof(long),
                    CanGet = true,
                    Description = "Ticket unique ID"
                },
                new FieldInfo
                {
                    Name = "group_id",
                    Label = "GroupId",
                    Type = typeof(long),
                    CanGet = true,
                    CanUpdate = true,
                    CanCreate = true,
                    Description = "Group to which the ticket is assigned."
                },
                new FieldInfo
                {
                    Name = "impact",
                    Label = "Impact",
                    Type = typeof(string),
                    CanGet = true,
                    CanUpdate = true,
                    CanCreate = true,
                    Description =
                        "Impact of the ticket. Affects ticket Priority when Priority Matrix is enabled.",
                    MapToId = true
                },
                new FieldInfo
                {
                    Name = "is_escalated",
                    Label = "IsEscalated",
                    Type = typeof(bool),
                    CanGet = true,
                    Description = "True if an escalation was sent."
                },
                new FieldInfo
                {
                    Name = "item_category",
                    Label = "ItemCategory",
                    Type = typeof(string),
                    CanGet = true,
                    CanUpdate = true,
                    CanCreate = true,
                    Description = "Ticket item category.",
                    IsChildField = true,
                    ChoicesField = "category",
                    Level = 3
                },
                new FieldInfo
                {
                    Name = "priority",
                    Label = "Priority",
                    Type = typeof(string),
                    CanGet = true,
                    CanUpdate = true,
                    CanCreate = true,
                    Description =
                        "Priority of the ticket. Determined by Impact and Urgency when Priority Matrix is enabled.",
                    MapToId = true
                },
                new FieldInfo
                {
                    Name = "requester_id",
                    Label = "RequesterId",
                    Type = typeof(long),
                    CanGet = true,
                    CanUpdate = true,
                    CanCreate = true,
                    Description = "User ID of the requester.",
                    Required = true
                },
                new FieldInfo
                {
                    Name = "responder_id",
                    Label = "ResponderId",
                    Type = typeof(long),
                    CanGet = true,
                    CanUpdate = true,
                    CanCreate = true,
                    Description = "User ID of the responder."
                },
                new FieldInfo
                {
                    Name = "source",
                    Label = "Source",
                    Type = typeof(string),
                    CanGet = true,
                    CanUpdate = true,
                    CanCreate = true,
                    Description = "The channel through which the ticket was created.",
                    Choices = SourceChoices,
                    MapToId = true
                },
                new FieldInfo
                {
                    Name = "spam",
                    Label = "Spam",
                    Type = typeof(bool),
                    CanGet = true,
                    Description = "True if the ticket is marked as spam."
                },
                new FieldInfo
                {
                    Name = "status",
                    Label = "Status",
                    Type = typeof(string),
                    CanGet = true,
                    CanUpdate = true,
                    CanCreate = true,
                    Description = "Status of the ticket.",
                    Required = true,
                    MapToId = true
                },

                new FieldInfo
                {
                    Name = "sub_category",
                    Label = "SubCategory",
                    Type = typeof(string),
                    CanGet = true,
                    CanUpdate = true,
                    CanCreate = true,
                    Description = "Ticket sub-category.",
                    IsChildField = true,
                    ChoicesField = "category",
                    Level = 2
                },
                new FieldInfo
                {
                    Name = "subject",
                    Label = "Subject",
                    Type = typeof(string),
                    CanGet = true,
                    CanUpdate = true,
                    CanCreate = true,
                    Description = "Ticket subject.",
                    Required = true
                },
                new FieldInfo
                {
                    Name = "type",
                    Label = "TicketType",
                    Type = typeof(string),
                    CanGet = true,
                    CanUpdate = true,
                    CanCreate = true,
                    Description = "Type of ticket.",
                    ChoicesField = "ticket_type"
                },
                new FieldInfo
                {
                    Name = "updated_at",
                    Label = "Updated",
                    Type = typeof(DateTime),
                    CanGet = true,
                    Description = "Date and time when ticket was last modified."
                },
                new FieldInfo
                {
                    Name = "urgency",
                    Label = "Urgency",
                    Type = typeof(string),
                    CanGet = true,
                    CanUpdate = true,
                    CanCreate = true,
                    Description =
                        "Urgency of the ticket. Affects ticket Priority when Priority Matrix is enabled.",
                    MapToId = true
                },
                new FieldInfo
                {
                    Name = "workspace_id",
                    Label = "WorkspaceId",
                    Type = typeof(long),
                    CanGet = true,
                    Description = "Workspace ID"
                }
            };

        /// <summary>
        /// Maps a custom definition's FieldType to the .NET type of its values. The dictionary uses
        /// the default string comparer, so lookup is exact and case-sensitive, and a definition
        /// whose FieldType is not a key here gets no descriptor. Children of a nested_field inherit
        /// its string type.
        /// </summary>
        private static readonly IDictionary<string, Type> CustomFieldTypes = new Dictionary<string, Type>
        {
            { "custom_text", typeof(string) },
            { "custom_paragraph", typeof(string) },
            { "custom_checkbox", typeof(bool) },
            { "custom_number", typeof(long) },
            { "custom_dropdown", typeof(string) },
            { "custom_date", typeof(DateTime) },
            { "custom_decimal", typeof(double) },
            { "nested_field", typeof(string) }
        };

        /// <summary>
        /// Builds a new list on each call, so adding custom fields never changes StaticFields. The
        /// FieldInfo objects are shared, however: Choices that ChoiceExtractor assigns to static
        /// entries such as category or status remain on them for later calls, until new fetched
        /// choices replace them. An empty fsTicketFields yields only the static descriptors.
        /// </summary>
        internal static IList<FieldInfo> GetTicketFields(IList<TicketField> fsTicketFields)
        {
            var fields = new List<FieldInfo>();
            fields.AddRange(StaticFields);

            // Custom descriptors follow the static ones, so a first-match lookup by name or label,
            // such as InputMapper.GetField, resolves to the static entry when a custom field
            // shares its name or label.
            fields.AddRange(GetCustomFields(fsTicketFields));

            // Must run last because each child descriptor resolves its parent by name in the
            // combined list: sub_category and item_category need category, and nested custom
            // children need their custom parent.
            ChoiceExtractor.ExtractChoices(fsTicketFields, fields);
            return fields;
        }

        /// <summary>
        /// Emits descriptors in the order of the incoming definitions, and each nested_field parent
        /// is directly followed by its children.
        /// </summary>
        private static IEnumerable<FieldInfo> GetCustomFields(IEnumerable<TicketField> fsTicketFields)
        {
            var fields = new List<FieldInfo>();
            foreach (var fsTicketField in fsTicketFields)
            {
                // TryGetValue throws ArgumentNullException for a null FieldType. Unknown types
                // fall through and produce nothing.
                if (CustomFieldTypes.TryGetValue(fsTicketField.FieldType, out var type))
                {
                    // Admits types that start with custom in any letter case, or that are exactly
                    // nested_field. The invariant culture keeps the comparison independent of the
                    // machine's locale.
                    if (fsTicketField.FieldType.StartsWith("custom", true, CultureInfo.InvariantCulture) ||
                        fsTicketField.FieldType == "nested_field")
                    {
                        // Permissions follow the definition's customer-facing flags: CanGet comes
                        // from DisplayedToCustomers, both CanCreate and CanUpdate come from
                        // CustomersCanEdit, and Required comes from RequiredForCustomers. IsCustom
                        // makes InputMapper place the value under custom_fields. Choices start
                        // null and are filled later by ChoiceExtractor.
                        var fieldInfo = new FieldInfo
                        {
                            Name = fsTicketField.Name,
                            Label = fsTicketField.Label,
                            Type = type,
                            CanGet = fsTicketField.DisplayedToCustomers,
                            CanUpdate = fsTicketField.CustomersCanEdit,
                            CanCreate = fsTicketField.CustomersCanEdit,
                            Description = fsTicketField.Description,
                            Required = fsTicketField.RequiredForCustomers,
                            IsCustom = true
                        };

                        // The parent is added ahead of its children.
                        fields.Add(fieldInfo);

                        // A nested_field with a null NestedFields list yields only the parent
                        // descriptor.
                        if (fsTicketField.FieldType == "nested_field" && fsTicketField.NestedFields != null)
                        {
                            foreach (var nestedField in fsTicketField.NestedFields)
                            {
                                // Each child copies Type and the permission flags from fieldInfo,
                                // which after the first pass holds the previous child rather than
                                // the parent. Since every child copies those values unchanged, all
                                // children end up with the parent's values. ChoicesField names the
                                // parent so ChoiceExtractor reads the parent's option tree, and
                                // Level picks the depth: Level 2 receives second-level paths such
                                // as A/B.
                                fieldInfo = new FieldInfo
                                {
                                    Name = nestedField.Name,
                                    Label = nestedField.Label,
                                    Description = nestedField.Description,
                                    Type = fieldInfo.Type,
                                    CanGet = fieldInfo.CanGet,
                                    CanUpdate = fieldInfo.CanUpdate,
                                    CanCreate = fieldInfo.CanCreate,
                                    Required = fieldInfo.Required,
                                    IsCustom = true,
                                    IsChildField = true,
                                    ChoicesField = fsTicketField.Name,
                                    Level = nestedField.Level
                                };
                                fields.Add(fieldInfo);
                            }
                        }
                    }
                }
            }

            return fields;
        }
    }
}
