/*
 * Declares getting one ticket type by id and listing all of them, each offered both synchronously
 * and as a task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core
{
    public interface ITicketTypeClient
    {
        TicketType Get(Int32 id);
        Task<TicketType> GetAsync(Int32 id);

        IList<TicketType> List();
        Task<IList<TicketType>> ListAsync();
    }
}
