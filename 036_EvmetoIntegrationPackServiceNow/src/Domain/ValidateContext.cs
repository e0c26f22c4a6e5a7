/*
 * Checks required inputs by name and throws ExceptionFactory's missing-property exception for the
 * first one that is absent or empty.
 */
using Evmeto.IntegrationPack.ServiceNow.Exceptions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Extensions;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class ValidateContext : IValidateContext
    {
        readonly IInputCollection _inputs;

        public ValidateContext(IInputCollection inputs) { _inputs = inputs; }

        /// <summary>
        /// Returns this so checks can chain, as in IsNotNullOrEmpty("A").IsNotNullOrEmpty("B"); the
        /// first missing or empty input ends the chain with an exception.
        /// </summary>
        public ValidateContext IsNotNullOrEmpty(string name)
        {
            IRuntimeValue value;
            if (!_inputs.TryGetValue(name, out value) || value.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingRequiredPropertyException(name);
            }

            return this;
        }
    }
}
