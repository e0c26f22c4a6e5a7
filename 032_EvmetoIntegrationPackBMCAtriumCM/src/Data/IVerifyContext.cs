/*
 * Starts a chain of checks on the input with the given name.
 */
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Data
{
    public interface IVerifyContext
    {
        IInputValidationContext VerifyThat(string name);
    }
}
