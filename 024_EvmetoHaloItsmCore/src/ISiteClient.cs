/*
 * Declares getting one site by id, or a list from an optional request.
 */
using System.Collections.Generic;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core
{
    public interface ISiteClient
    {
        Site Get(int id);
        IList<Site> List(ListSitesRequest request = null);
    }
}
