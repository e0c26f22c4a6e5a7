/*
 * Checks one named runtime input and throws the missing-required-input exception, naming that
 * input, when its value is null or empty.
 */
using Evmeto.IntegrationPack.BMC.Remedy.Data;
using Evmeto.IntegrationPack.BMC.Remedy.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Domain
{
    public class InputValidationContext : IInputValidationContext
    {
        private readonly string _name;
        private readonly IRuntimeValue _value;

        public InputValidationContext(string name, IRuntimeValue value)
        {
            _name = name;
            _value = value;
        }

        public void IsNotNullOrEmpty()
        {
            // Emptiness is decided by the IsNullOrEmpty extension on the runtime value.
            if (_value.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingRequiredInputException(_name);
            }
        }
    }
}
