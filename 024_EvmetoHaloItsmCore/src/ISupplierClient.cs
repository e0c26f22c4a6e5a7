/*
 * Declares listing suppliers from an optional request, or getting one supplier by id.
 */
using System.Collections.Generic;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core
{
    public interface ISupplierClient
    {
        IList<Supplier> List(ListSuppliersRequest request = null);
        Supplier Get(int id);
    }
}
