/*
 * Builder for an activity's whole designer form. Class-level calls chain on IDesignContext, while
 * WithInput branches into an IInputDesignContext for one input, which is why each input chain in
 * the activities starts a new statement.
 */
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain
{
    public interface IDesignContext
    {
        IDesignContext WithNamespace(string name);
        IDesignContext WithClass(string className);
        IDesignContext WithInputsForNewInstance();

        IInputDesignContext WithInput(string name);
        IRuntimeValue GetInputValue(string name);

        IActivityOutput WithOutput(string name);

        IDesignContext WithInputsForUpdateInstance();

        IDesignContext WithClassFilters();

        IDesignContext WithClassOutputs();
    }
}
