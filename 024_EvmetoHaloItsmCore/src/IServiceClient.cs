/*
 * Declares a parameterless, synchronous listing of all services.
 */
using System.Collections.Generic;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core
{
    public interface IServiceClient
    {
        IList<Service> List();
    }
}
