/*
 * Validation contract whose check returns the context itself, so checks can be chained.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Rest.Data
{
    public interface IValidateContext
    {
        IValidateContext IsNotNullOrEmpty(string name);
    }
}
