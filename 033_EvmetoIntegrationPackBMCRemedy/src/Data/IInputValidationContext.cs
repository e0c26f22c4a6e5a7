/*
 * Runs a check on one named input, obtained from IValidationContext.VerifyThat.
 */
namespace Evmeto.IntegrationPack.BMC.Remedy.Data
{
    public interface IInputValidationContext
    {
        void IsNotNullOrEmpty();
    }
}
