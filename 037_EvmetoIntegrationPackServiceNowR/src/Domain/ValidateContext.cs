/*
 * Checks activity inputs for presence, throwing a missing-property exception for an absent or
 * empty input and otherwise returning itself so checks can be chained.
 */
using Evmeto.IntegrationPack.ServiceNow.Rest.Data;
using Evmeto.IntegrationPack.ServiceNow.Rest.Exceptions;
using Evmeto.IntegrationPack.ServiceNow.Rest.Extensions;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Domain
{
    public class ValidateContext : IValidateContext
    {
        private readonly IInputCollection _inputs;

        public ValidateContext(IInputCollection inputs)
        {
            _inputs = inputs;
        }

        public IValidateContext IsNotNullOrEmpty(string name)
        {
            // An input missing from the collection and one that is present but empty fail in the
            // same way.
            if (!_inputs.TryGetValue(name, out var input) || input.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingRequiredPropertyException(name);
            }

            return this;
        }
    }
}
