/*
 * Declares listing service levels, both as a blocking call and as a task-returning one.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core
{
    public interface IServiceLevelClient
    {
        IList<ServiceLevel> List();
        Task<IList<ServiceLevel>> ListAsync();
    }
}
