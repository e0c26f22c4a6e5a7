/*
 * Declares listing priorities, with an optional SLA id that may be null.
 */
using System;
using System.Collections.Generic;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core
{
    public interface IPriorityClient
    {
        IList<Priority> List(Int32? slaId = null);
    }
}
