/*
 * Declares listing ticket statuses both synchronously and through a task-returning variant.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core
{
    public interface ITicketStatusClient
    {
        IList<TicketStatus> List();
        Task<IList<TicketStatus>> ListAsync();
    }
}
