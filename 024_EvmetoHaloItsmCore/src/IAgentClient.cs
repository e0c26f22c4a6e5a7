/*
 * Declares fetching one agent by id, or a list from an optional request.
 */
using System.Collections.Generic;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core
{
    public interface IAgentClient
    {
        Agent Get(int id);
        IList<Agent> List(ListAgentsRequest request = null);
    }
}
