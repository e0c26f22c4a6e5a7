/*
 * Declares the operations cmdlets call on the domain mapper: create, read, list, update and delete
 * for tickets and attachments, plus lookups for agents, sites, teams, users, clients, assets and
 * similar records. The base command creates a DomainMapper inside a separate AppDomain and hands
 * it to each cmdlet through this interface.
 */
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Internal
{
    internal interface IDomainMapper
    {
        Attachment CreateAttachment(AttachmentRequest request);

        /// <summary>
        /// Ticket creation and update take loosely typed field dictionaries and return PSObject
        /// rather than a typed model.
        /// </summary>
        PSObject CreateTicket(int ticketTypeId, IDictionary<string, object> values);

        void DeleteAttachment(int attachmentId);

        void DeleteTicket(int id, string reason);

        byte[] GetAttachmentContent(int attachmentId);

        Category GetCategory(int id);

        Item GetItem(int id);

        Site GetSite(int id);

        Supplier GetSupplier(int id);

        Team GetTeam(int id);

        /// <summary>
        /// Ticket lookups and lists return PSObject, while the other record kinds return typed
        /// models.
        /// </summary>
        IList<PSObject> ListTickets(ListTicketsRequest request);

        PSObject GetTicket(int id);

        User GetUser(int id);

        Agent GetAgent(int id);

        IList<Agent> ListAgents(ListAgentsRequest request);

        IList<Attachment> ListAttachments(int ticketId);

        IList<Category> ListCategories(int? ticketTypeId);

        IList<Item> ListItems(ItemRequest request);

        IList<Site> ListSites(ListSitesRequest request);

        IList<Supplier> ListSuppliers(ListSuppliersRequest request);

        IList<Team> ListTeams(ListTeamsRequest request);

        IList<User> ListUsers(ListUsersRequest request);

        PSObject UpdateTicket(int id, IDictionary<string, object> values);

        Client GetClient(int id);

        IList<Client> ListClients(ListClientsRequest request);

        Asset GetAsset(int id);

        IList<Asset> ListAssets(ListAssetsRequest request);

        Core.Models.TicketType GetTicketType(int id);
    }
}
