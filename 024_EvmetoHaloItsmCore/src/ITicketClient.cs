/*
 * Declares ticket operations: create or update from one request, delete by id with a reason text,
 * get by id, and list from a request that has no default.
 */
using System.Collections.Generic;
using Evmeto.HaloItsm.Core.Internal.Models;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core
{
    public interface ITicketClient
    {
        Ticket CreateOrUpdate(CreateOrUpdateTicketRequest request);
        void Delete(int id, string reason);
        Ticket Get(int id);
        IList<Ticket> List(ListTicketsRequest requestAction);
    }
}
