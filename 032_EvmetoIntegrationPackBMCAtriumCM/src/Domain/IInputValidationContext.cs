/*
 * Chainable checks on one input: non-empty, or a minimum integer value.
 */
namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain
{
    public interface IInputValidationContext
    {
        IInputValidationContext IsNotNullOrEmpty();
        IInputValidationContext IsGreaterOrEqualThan(int value);
    }
}
