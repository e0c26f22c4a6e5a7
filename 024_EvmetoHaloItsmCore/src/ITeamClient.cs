/*
 * Declares getting one team by id, or a list from an optional request.
 */
using System.Collections.Generic;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core
{
    public interface ITeamClient
    {
        Team Get(int id);
        IList<Team> List(ListTeamsRequest request = null);
    }
}
