/*
 * Finalize-phase view of an activity: callers can ask which parameters and filters were set, then
 * pick a parameter set whose builder binds command parameters.
 */
namespace Evmeto.IntegrationModule.Discovery
{
    using System.Collections.Generic;

    public interface IFinalizeContext
    {
        string ActivityName { get; }

        IDictionary<string, string> Properties { get; }

        ICommandActivityBuilder UseParameterSet(string name);

        bool IsParameterSet(string id);

        bool IsFilterSet(string id);

        IEnumerable<string> ListFiltersThatAreSet();

        IEnumerable<string> ListParametersThatAreSet();
    }
}
