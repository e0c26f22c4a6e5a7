/*
 * Defines the fixed set of API resources. Each one pairs the path segment appended to the root URL
 * with singular and plural labels used in error messages. ResourceClientBase reads Path once in
 * its constructor and reads the labels only when it builds an exception message.
 */
namespace Evmeto.HaloItsm.Core.Internal
{
    /// <summary>
    /// These are shared static instances with public setters. Changing a Label therefore affects
    /// messages from clients already built, while a changed Path only reaches clients constructed
    /// afterwards.
    /// </summary>
    public static class ResourceTypes
    {
        public static readonly ResourceType Attachment = new ResourceType("Attachment", "attachment", "attachments");
        public static readonly ResourceType TicketType = new ResourceType("TicketType", "ticket type", "ticket types");
        public static readonly ResourceType TicketTypeField = new ResourceType("TicketTypeField", "ticket field", "ticket `fields");
        /// <summary>
        /// Path and label differ here: the user client requests .../Users, while its messages say
        /// 'user' or 'users'.
        /// </summary>
        public static readonly ResourceType User = new ResourceType("Users", "user", "users");
        public static readonly ResourceType Ticket = new ResourceType("Tickets", "ticket", "tickets");
        public static readonly ResourceType Service = new ResourceType("Service", "service", "services");
        public static readonly ResourceType Site = new ResourceType("Site", "site", "sites");
        public static readonly ResourceType Client = new ResourceType("Client", "client", "clients");
        public static readonly ResourceType Agent = new ResourceType("Agent", "agent", "agents");
        public static readonly ResourceType Status = new ResourceType("Status", "status", "statues");
        public static readonly ResourceType Priority = new ResourceType("Priority", "priority", "priorities");
        public static readonly ResourceType SLA = new ResourceType("Sla", "SLA", "SLAs");
        public static readonly ResourceType Supplier = new ResourceType("Supplier", "supplier", "suppliers");
        public static readonly ResourceType Team = new ResourceType("Team", "team", "teams");
        public static readonly ResourceType Category = new ResourceType("Category", "category", "categories");
        public static readonly ResourceType Item = new ResourceType("Item", "item", "items");
        public static readonly ResourceType Asset = new ResourceType("Asset", "asset", "assets");
    }

    /// <summary>
    /// Represents a single resource (API endpoint), including labeling in user-friendly messages
    /// </summary>
    public sealed class ResourceType
    {
        /// <summary>
        /// Stores the three strings exactly as given, with no checks.
        /// </summary>
        public ResourceType(string path, string label, string labelPlural)
        {
            Path = path;
            Label = label;
            LabelPlural = labelPlural;
        }

        /// <summary>
        /// A singular lower case label for the resource, e.g. 'the ticket type'
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// The path to be appended to the API endpoint to retrieve this resource
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Plural resource label
        /// </summary>
        public string LabelPlural { get; set; }

        /// <summary>
        /// Interpolating a ResourceType into a string yields its singular label, e.g. 'ticket type'
        /// for TicketType.
        /// </summary>
        public override string ToString() => Label;
    }
}
