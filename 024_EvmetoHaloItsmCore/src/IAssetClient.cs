/*
 * Declares fetching one asset by id, or a list from an optional request.
 */
using System.Collections.Generic;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core
{
    public interface IAssetClient
    {
        Asset Get(int id);
        IList<Asset> List(ListAssetsRequest request = null);
    }
}
