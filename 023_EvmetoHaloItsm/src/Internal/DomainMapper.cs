/*
 * Serves as the gateway from the module to a HaloPSA connection. The constructor builds an
 * authenticated connection from ConnectionInfo, and the non-ticket methods each forward to one
 * client of that connection. Ticket operations go through a TicketMapper that is created on first
 * use and shares the connection's ticket, ticket-type and ticket-status clients. Deriving from
 * MarshalByRefObject lets callers in another AppDomain reach the instance through a proxy, so
 * arguments and results crossing that boundary must be serializable or marshal-by-reference.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using EnsureThat;
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Core.Internal;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Internal
{
    internal sealed class DomainMapper : MarshalByRefObject, IDomainMapper
    {
        /// <summary>
        /// Created once per mapper and shared by every call, including the lazily created
        /// TicketMapper.
        /// </summary>
        private readonly IHaloConnection _connection;
        private readonly Lazy<TicketMapper> _ticketMapper;

        public DomainMapper(ConnectionInfo connectionInfo)
        {
            // Ensure.Any.IsNotNull throws for a null argument and otherwise returns it, so
            // construction stops before any connection is built.
            _connection = CreateConnection(Ensure.Any.IsNotNull(connectionInfo, nameof(connectionInfo)));

            // Lazy in its default thread-safe mode builds the TicketMapper at most once, on the
            // first ticket call; instances that never touch tickets never create it.
            _ticketMapper = new Lazy<TicketMapper>(
                () => new TicketMapper(_connection.Tickets, _connection.TicketType, _connection.TicketStatus));
        }

        public Attachment CreateAttachment(AttachmentRequest request)
        {
            // Only this method and the constructor check arguments for null; the other methods
            // pass their arguments on unchecked.
            Ensure.Any.IsNotNull(request, nameof(request));

            return _connection.Attachment.Create(request);
        }

        public PSObject CreateTicket(int ticketTypeId, IDictionary<string, object> values)
        {
            return _ticketMapper.Value.CreateTicket(ticketTypeId, values);
        }

        public TicketType GetTicketType(int id)
        {
            return _connection.TicketType.Get(id);
        }

        public void DeleteAttachment(int attachmentId)
        {
            _connection.Attachment.Delete(attachmentId);
        }

        public void DeleteTicket(int id, string reason)
        {
            _ticketMapper.Value.DeleteTicket(id, reason);
        }

        public byte[] GetAttachmentContent(int attachmentId)
        {
            return _connection.Attachment.Get(attachmentId);
        }

        public Category GetCategory(int id)
        {
            return _connection.Category.Get(id);
        }

        public Item GetItem(int id)
        {
            return _connection.Items.Get(id);
        }

        public Site GetSite(int id)
        {
            return _connection.Sites.Get(id);
        }

        public Supplier GetSupplier(int id)
        {
            return _connection.Suppliers.Get(id);
        }

        public Team GetTeam(int id)
        {
            return _connection.Teams.Get(id);
        }

        public IList<PSObject> ListTickets(ListTicketsRequest request)
        {
            // Ticket reads and writes return PSObject values produced by TicketMapper rather than
            // a typed model.
            return _ticketMapper.Value.GetTickets(request);
        }

        public PSObject GetTicket(int id)
        {
            return _ticketMapper.Value.GetTicket(id);
        }

        public User GetUser(int id)
        {
            return _connection.Users.Get(id);
        }

        public Agent GetAgent(int id)
        {
            return _connection.Agents.Get(id);
        }

        public IList<Agent> ListAgents(ListAgentsRequest request)
        {
            return _connection.Agents.List(request);
        }

        public IList<Attachment> ListAttachments(int ticketId)
        {
            return _connection.Attachment.List(ticketId);
        }

        public IList<Category> ListCategories(int? ticketTypeId)
        {
            return _connection.Category.List(ticketTypeId);
        }

        public IList<Item> ListItems(ItemRequest request)
        {
            return _connection.Items.List(request);
        }

        public IList<Site> ListSites(ListSitesRequest request)
        {
            return _connection.Sites.List(request);
        }

        public IList<Supplier> ListSuppliers(ListSuppliersRequest request)
        {
            return _connection.Suppliers.List(request);
        }

        public IList<Team> ListTeams(ListTeamsRequest request)
        {
            return _connection.Teams.List(request);
        }

        public IList<User> ListUsers(ListUsersRequest request)
        {
            return _connection.Users.List(request);
        }

        public PSObject UpdateTicket(int id, IDictionary<string, object> values)
        {
            return _ticketMapper.Value.UpdateTicket(id, values);
        }

        /// <summary>
        /// The client ID and secret, with AuthorizationUrl, go to the authenticator, and the
        /// connection targets ResourceUrl using that authenticator. None of these values is checked
        /// for null or empty here.
        /// </summary>
        private static IHaloConnection CreateConnection(ConnectionInfo connectionInfo)
        {
            var clientCredentials = new ClientCredentials(connectionInfo.ClientId, connectionInfo.ClientSecret);
            var authenticator = new ClientCredentialAuthenticator(connectionInfo.AuthorizationUrl, clientCredentials);

            return new HaloConnection(connectionInfo.ResourceUrl, authenticator);
        }

        public Client GetClient(int id)
        {
            return _connection.Clients.Get(id);
        }

        public IList<Client> ListClients(ListClientsRequest request)
        {
            return _connection.Clients.List(request);
        }

        public Asset GetAsset(int id)
        {
            return _connection.Assets.Get(id);
        }

        public IList<Asset> ListAssets(ListAssetsRequest request)
        {
            return _connection.Assets.List(request);
        }
    }
}
