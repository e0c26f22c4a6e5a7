using Evmeto.Zendesk.Library.Model;
using System.Collections.Generic;

namespace Evmeto.Zendesk.Library.Domain
{
	/// <summary>
	/// Contract for a ticketing service client. Ids are always long values. Create and update take
	/// loosely typed field maps, while reads return model types, so field names used on write are
	/// not checked by the compiler.
	/// </summary>
	public interface IZendeskClient
	{
		/// <summary>
		/// Creates a ticket from a map of field names to values and returns it as a Ticket. The
		/// signature enforces no required keys or value types, so callers must supply whatever
		/// names the implementation sends on. UpdateTicket takes its fields the same way.
		/// </summary>
		Ticket NewTicket(IDictionary<string, object> ticket);

		/// <summary>
		/// Returns the Group for the given group id.
		/// </summary>
		/// <param name="groupId"></param>
		/// <returns></returns>
		Group GetGroup(long groupId);

		/// <summary>
		/// Returns all the Group data in this instance.
		/// </summary>
		/// <returns></returns>
		IList<Group> GetGroups();

		/// <summary>
		/// Fetch list of locales supported by Zendesk.
		/// </summary>
		/// <returns></returns>
		IList<Locale> GetLocales();

		/// <summary>
		/// Returns the Organization for a given organization id, the same lookup shape as GetGroup
		/// and GetUser.
		/// </summary>
		Organization GetOrganization(long organizationId);
		/// <summary>
		/// Returns a list of all Organizations, the unfiltered counterpart of SearchOrganizations.
		/// </summary>
		IList<Organization> GetOrganizations();

		/// <summary>
		/// Gets the Ticket for a given Ticket Id.
		/// </summary>
		/// <param name="ticketId"></param>
		/// <returns></returns>
		Ticket GetTicket(long ticketId);

		/// <summary>
		/// Returns a list of Tickets for a Client.
		/// </summary>
		/// <returns></returns>
		IList<Ticket> GetTickets();

		/// <summary>
		/// Returns a list of Deleted Tickets for a Client.
		/// </summary>
		/// <returns></returns>
		IList<Ticket> GetDeletedTickets();

		/// <summary>
		/// Returns System Fields and Custom Fields.
		/// </summary>
		/// <returns></returns>
		IList<TicketField> GetTicketFields();

		/// <summary>
		/// Returns only ticket Custom Fields.
		/// </summary>
		/// <returns></returns>
		IList<TicketField> GetTicketCustomFields();

		/// <summary>
		/// Returns the User for a given userId.
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		User GetUser(long userId);

		/// <summary>
		/// Returns a list of Users for a Client.
		/// </summary>
		/// <returns></returns>
		IList<User> GetUsers();

		/// <summary>
		/// Retrives a list of comments from the given ticket ID.
		/// <param name="ticketId">
		/// The ticket ID to retrieve comments for.
		///</param>
		/// <param name="sortOrder">
		/// The direction to sort.
		/// </param>
		/// <returns></returns>
		/// </summary>
		IList<Comment> GetComments(long ticketId, string sortOrder);
		/// <summary>
		/// Updates a Ticket
		/// </summary>
		/// <param name="ticket"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		Ticket UpdateTicket(long id, IDictionary<string, object> ticket);

		/// <summary>
		/// Search based on query.
		/// </summary>
		/// <param name="query"></param>
		/// <param name="sortBy"></param>
		/// <param name="sortOrder"></param>
		/// <returns></returns>
		IList<Ticket> SearchTickets(string query, string sortBy, string sortOrder);

		/// <summary>
		/// Search based on query.
		/// </summary>
		/// <param name="query"></param>
		/// <param name="sortBy"></param>
		/// <param name="sortOrder"></param>
		/// <returns></returns>
		IList<User> SearchUsers(string query, string sortBy, string sortOrder);

		/// <summary>
		/// Search based on query.
		/// </summary>
		/// <param name="query"></param>
		/// <param name="sortBy"></param>
		/// <param name="sortOrder"></param>
		/// <returns></returns>
		IList<Group> SearchGroups(string query, string sortBy, string sortOrder);

		/// <summary>
		/// Search based on query.
		/// </summary>
		/// <param name="query"></param>
		/// <param name="sortBy"></param>
		/// <param name="sortOrder"></param>
		/// <returns></returns>
		IList<Organization> SearchOrganizations(string query, string sortBy, string sortOrder);

		/// <summary>
		/// Deletes ticket by given ticket id.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="permanently">If true then permanently removes ticket.</param>
		void DeleteTicket(long id, bool permanently);

		/// <summary>
		/// Deletes tickets by given list of ticket ids.
		/// </summary>
		/// <param name="idList"></param>
		/// <param name="permanently">If true then permanently removes ticket.</param>
		/// <returns></returns>
		IEnumerable<long> DeleteTickets(IList<long> idList, bool permanently);
	}
}
