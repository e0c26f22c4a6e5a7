/*
 * Defines a chainable builder for update command text, taking inputs through Set and filters
 * through Where.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    public interface IUpdateCommandTextBuilder : IDatabaseCommandTextBuilder
    {
        IUpdateCommandTextBuilder Set(IInputCollection inputs);
        IUpdateCommandTextBuilder Where(IFilterCollection filters);
    }
}
