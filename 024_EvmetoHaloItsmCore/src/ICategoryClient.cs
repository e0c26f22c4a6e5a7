/*
 * Declares getting one category by id, or listing categories with an optional, nullable ticket
 * type id.
 */
using System.Collections.Generic;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core
{
    public interface ICategoryClient
    {
        Category Get(int id);
        IList<Category> List(int? ticketTypeId = null);
    }
}
