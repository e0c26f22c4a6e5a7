/*
 * Validation contract whose check returns the concrete ValidateContext, so several required-input
 * checks can be chained together.
 */
using Evmeto.IntegrationPack.ServiceNow.Domain;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    using Evmeto.IntegrationPack.ServiceNow.Activities;

    public interface IValidateContext
    {
        ValidateContext IsNotNullOrEmpty(string name);
    }
}
