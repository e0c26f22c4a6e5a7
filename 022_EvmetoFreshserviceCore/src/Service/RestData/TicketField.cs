/*
 * Ticket field definition: the common field shape plus its Position and flags for agent and
 * customer requirements, customer editing and display, section membership and portal cc.
 */
namespace Evmeto.Freshservice.Core.Service.RestData
{
    class TicketField : FreshserviceField
    {
        public int Position { get; set; }
        public bool RequiredForAgents { get; set; }
        public bool CustomersCanEdit { get; set; }
        public string LabelForCustomers { get; set; }
        public bool RequiredForCustomers { get; set; }
        public bool DisplayedToCustomers { get; set; }
        public bool BelongsToSection { get; set; }
        public bool PortalCc { get; set; }
    }
}
