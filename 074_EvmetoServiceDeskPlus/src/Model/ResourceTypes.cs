using System;
using System.Collections.Generic;
using Evmeto.ServiceDeskPlus.Exceptions;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// Registry of the known resource types, built once in the static constructor and looked up by
    /// TypeName ignoring case.
    /// </summary>
    internal static class ResourceTypes
    {
        // Cache of resource definitions by name.
        private static readonly Dictionary<string, ResourceType> ByTypeName;

        public static ResourceType Undefined;
        public static ResourceType ApprovalStatus;
        public static ResourceType Attachment;
        public static ResourceType Category;
        public static ResourceType ClosureCode;
        public static ResourceType Department;
        public static ResourceType Impact;
        public static ResourceType Item;
        public static ResourceType Level;
        public static ResourceType Mode;
        public static ResourceType Module;
        public static ResourceType OrgRoles;
        public static ResourceType Priority;
        public static ResourceType Region;
        public static ResourceType Request;
        public static ResourceType RequestNote;
        public static ResourceType RequestTask;
        public static ResourceType RequestWorklog;
        public static ResourceType RequestTaskWorklog;
        public static ResourceType RequestTemplate;
        public static ResourceType RequestType;
        public static ResourceType Site;
        public static ResourceType Subcategory;
        public static ResourceType Status;
        public static ResourceType TaskType;
        public static ResourceType Technician;
        public static ResourceType TechnicianGroup;
        public static ResourceType Urgency;
        public static ResourceType User;
        public static ResourceType WorklogType;

        /// <summary>
        /// Parents must be defined before their children, because each child receives the parent
        /// instance as an argument; Request comes before its notes, tasks and worklogs, and
        /// Category before Subcategory and Item.
        /// </summary>
        static ResourceTypes()
        {
            ByTypeName = new Dictionary<string, ResourceType>(StringComparer.OrdinalIgnoreCase);

            // Relationships between resources types reflect the definition from ServiceDesk Plus REST API here:
            // https://help.servicedeskplus.com/api/index.html#server-resources (in the 'Related API' section of each resource)
            Undefined = Define("Undefined", string.Empty, string.Empty);
            ApprovalStatus = Define("ApprovalStatus", "approval_status", "approval_statuses");
            Attachment = Define("Attachment", "attachment", "attachments");
            ClosureCode = Define("ClosureCode", "closure_code", "closure_codes");
            // The lookup key is the literal "Department"; configuration files saved before hold
            // the old name "Deparment", which still finds it.
            Department = Define("Department", "department", "departments");
            ByTypeName["Deparment"] = Department;
            // The field TechnicianGroup is registered under the type name "Group".
            TechnicianGroup = Define("Group", "group", "groups");
            Impact = Define("Impact", "impact", "impacts");
            Level = Define("Level", "level", "levels");
            Mode = Define("Mode", "mode", "modes");
            Module = Define("Module", "module", "modules");
            OrgRoles = Define("OrgRole", "org_role", "org_roles");
            Priority = Define("Priority", "priority", "priorities");
            Region = Define("Region", "region", "regions");
            RequestTemplate = Define("RequestTemplate", "request_template", "request_templates");
            RequestType = Define("RequestType", "request_type", "request_types");
            Site = Define("Site", "site", "sites");
            Status = Define("Status", "status", "statuses");
            TaskType = Define("TaskType", "task_type", "task_types");
            Technician = Define("Technician", "technician", "technicians");
            Urgency = Define("Urgency", "urgency", "urgencies");
            User = Define("User", "user", "users");
            WorklogType = Define("WorklogType", "worklog_type", "worklog_types");

            // Request Types
            Request = Define("Request", "request", "requests");
            RequestNote = Define("RequestNote", "request_note", "notes", Request);
            RequestTask = Define("RequestTask", "task", "tasks", Request);
            RequestWorklog = Define("RequestWorklog", "worklog", "worklogs", Request);
            // Shares its singular and plural names with RequestWorklog and differs only by parent,
            // so the names alone cannot tell the two apart.
            RequestTaskWorklog = Define("RequestTaskWorklog", "worklog", "worklogs", RequestTask);

            // Misc children
            Category = Define("Category", "category", "categories");
            Subcategory = Define("Subcategory", "subcategory", "subcategories", Category);
            Item = Define("Item", "item", "items", Subcategory);
        }

        /// <summary>
        /// Lookup a resource definition by the typeName.
        /// </summary>
        /// <param name="name">The name of the resource (<see cref="ResourceType.TypeName"/>) to lookup.</param>
        /// <exception cref="ServiceDeskPlusException">If the name is invalid.</exception>

        public static ResourceType Lookup(string name)
        {
            return ByTypeName.TryGetValue(name, out var type)
                ? type
                : throw ExceptionFactory.InvalidResourceTypeException(name);
        }

        /// <summary>
        /// Define a new resource type.
        /// </summary>
        /// <param name="typeName">The name of the resource (<see cref="ResourceType.TypeName"/>).</param>
        /// <param name="singularName">The singular name of the resource to lookup (e.g. 'request').</param>
        /// <param name="pluralName">The pluralized name of the resource to lookup (e.g. 'requests').</param>
        /// <returns>The new resource definition. This is also added to the cache.</returns>
        internal static ResourceType Define(string typeName, string singularName, string pluralName,
            ResourceType parentType = null)
        {
            var type = new ResourceType(typeName, singularName, pluralName, parentType);
            // The indexer replaces an existing entry instead of throwing, so defining the same
            // name twice (ignoring case) keeps the last definition.
            ByTypeName[typeName] = type;
            return type;
        }
    }
}
