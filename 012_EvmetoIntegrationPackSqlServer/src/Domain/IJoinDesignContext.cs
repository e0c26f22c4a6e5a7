/*
 * Fluent designer helpers for joins: AddFilters and AddOutputs return the context, while the field
 * browser method returns the input it creates.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    public interface IJoinDesignContext
    {
        IJoinDesignContext AddFilters();

        IJoinDesignContext AddOutputs();

        IActivityInput AddInputWithFieldBrowser(string inputName);
    }
}
