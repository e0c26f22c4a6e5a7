/*
 * Gives activity validation access to its inputs and a license check. VerifyThat pairs an input
 * name with its value for further checks, and VerifyLicense passes the product key and build date
 * to LicenseValidator.
 */
using System;
using Evmeto.IntegrationPack.BMC.Remedy.Data;
using Evmeto.Management;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Domain
{
    public class ValidationContext : IValidationContext
    {
        private const string ProductKey = "F475D061-E03B-4D46-A961-4A7C244A6961";
        private static readonly DateTime ProductBuildDate = new DateTime(2020, 11, 27);
        private readonly IInputCollection _inputs;

        public ValidationContext(IInputCollection inputs)
        {
            _inputs = inputs;
        }

        public IInputValidationContext VerifyThat(string name)
        {
            return new InputValidationContext(name, GetValue(name));
        }

        public void VerifyLicense()
        {
            var validator = new LicenseValidator();
            validator.Validate(ProductKey, ProductBuildDate);
        }

        /// <summary>
        /// A name absent from the inputs yields the shared NullRuntimeValue instead of an indexer
        /// lookup, so VerifyThat always gets a value object for missing inputs.
        /// </summary>
        public IRuntimeValue GetValue(string name)
        {
            if (!_inputs.Contains(name))
            {
                return NullRuntimeValue.Instance;
            }
                
            return _inputs[name];
        }
    }
}
