/*
 * Adds overloads on IDomainMapper that build a default request object, let the caller fill it
 * through a delegate, and pass it to the matching interface method. For most overloads the
 * delegate is optional, and a null one sends an unconfigured request. The asset and ticket
 * overloads call their delegate directly, so it must not be null there. The ticket overload also
 * fetches the ticket type first, costing one extra call before the listing.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Internal
{
    internal static class DomainMapperExtensions
    {
        public static IList<Agent> ListAgents(this IDomainMapper source, Action<ListAgentsRequest> listAction = null)
        {
            var request = new ListAgentsRequest();
            // With no action, the request is sent with its constructor defaults.
            listAction?.Invoke(request);

            return source.ListAgents(request);
        }

        /// <summary>
        /// Lists the assets.
        /// </summary>
        public static IList<Asset> ListAssets(this IDomainMapper source, Action<ListAssetsRequest> requestAction)
        {
            var request = new ListAssetsRequest();
            // Invoked without a null check, so a null requestAction throws NullReferenceException
            // before any listing call is made.
            requestAction(request);

            return source.ListAssets(request);
        }

        /// <summary>
        /// Lists the available clients.
        /// </summary>
        public static IList<Client> ListClients(this IDomainMapper source, Action<ListClientsRequest> listAction = null)
        {
            var request = new ListClientsRequest();
            listAction?.Invoke(request);

            return source.ListClients(request);
        }

        /// <summary>
        /// Lists the available sites.
        /// </summary>
        public static IList<Site> ListSites(this IDomainMapper source, Action<ListSitesRequest> listAction = null)
        {
            var request = new ListSitesRequest();
            listAction?.Invoke(request);

            return source.ListSites(request);
        }

        /// <summary>
        /// Lists the available suppliers.
        /// </summary>
        public static IList<Supplier> ListSuppliers(this IDomainMapper source, Action<ListSuppliersRequest> listAction = null)
        {
            var request = new ListSuppliersRequest();
            listAction?.Invoke(request);

            return source.ListSuppliers(request);
        }

        /// <summary>
        /// Lists the teams.
        /// </summary>
        public static IList<Team> ListTeams(this IDomainMapper source, Action<ListTeamsRequest> listAction = null)
        {
            var request = new ListTeamsRequest();
            listAction?.Invoke(request);

            return source.ListTeams(request);
        }
        public static IList<PSObject> ListTickets(this IDomainMapper source, int ticketTypeId, Action<ListTicketsRequest> requestAction)
        {
            // ListTicketsRequest is built from the full ticket type, so the delegate sees a
            // request already bound to that type.
            var ticketType = source.GetTicketType(ticketTypeId);

            var request = new ListTicketsRequest(ticketType);
            requestAction(request);

            return source.ListTickets(request);
        }

        public static IList<User> ListUsers(this IDomainMapper source, Action<ListUsersRequest> listAction = null)
        {
            var request = new ListUsersRequest();
            listAction?.Invoke(request);

            return source.ListUsers(request);
        }
    }
}
