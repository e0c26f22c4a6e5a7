/*
 * Lets validation look up an input by name, either to check it or to read its value.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Data
{
    public interface IValidationContext
    {
        IInputValidationContext VerifyThat(string name);
        IRuntimeValue GetValue(string name);
    }
}
