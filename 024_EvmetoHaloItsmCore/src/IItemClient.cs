/*
 * Declares getting one item by id, or a list from an optional request.
 */
using System.Collections.Generic;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core
{
    public interface IItemClient
    {
        Item Get(int id);
        IList<Item> List(ItemRequest request = null);
    }
}
