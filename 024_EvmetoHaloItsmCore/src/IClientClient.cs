/*
 * Declares listing clients from an optional request, or getting one client by id.
 */
using System.Collections.Generic;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core
{
    public interface IClientClient
    {
        IList<Client> List(ListClientsRequest request = null);
        Client Get(int id);
    }
}
