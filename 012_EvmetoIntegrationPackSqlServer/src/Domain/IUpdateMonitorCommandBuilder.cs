/*
 * Exposes values keyed by string and a list of filter criteria; both are get-only, so callers fill
 * the collections rather than replace them.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;


namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    public interface IUpdateMonitorCommandBuilder
    {
        IDictionary<string, IRuntimeValue> Values { get; }

        IList<IFilterCriteria> Filters { get; }
    }
}
