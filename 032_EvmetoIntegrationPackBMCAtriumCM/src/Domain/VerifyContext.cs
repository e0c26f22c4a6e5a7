using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;
using Evmeto.IntegrationPack.Common.Data;
using Evmeto.Management;
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain
{
    /// <summary>
    /// Represents a verification context used for data verification.
    /// </summary>
    public class VerifyContext : IVerifyContext
    {
        private const string ProductKey = "E00ECA5E-0227-40F8-9BF8-2966BF654834";
        private static readonly DateTime ProductBuildDate = new DateTime(2020, 12, 15);
        private readonly IInputCollection _inputs;

        /// <summary>
        /// Create new instance of the <c>VerifyContext</c> class.
        /// </summary>
        public VerifyContext(IInputCollection inputs)
        {
            _inputs = inputs;
        }

        /// <summary>
        /// Creates an input verification context for the specified input name.
        /// </summary>
        /// <param name="name">The name of the input value.</param>
        /// <returns>An input verification context object.</returns>
        public IInputValidationContext VerifyThat(string name)
        {
            return new InputValidationContext(name, GetValue(name));
        }

        /// <summary>
        /// Verifies the licence.
        /// </summary>
        public void VerifyLicense()
        {
            var validator = new LicenseValidator();
            // The key and build date are passed as a pair; how they are checked is up to
            // LicenseValidator.
            validator.Validate(ProductKey, ProductBuildDate);
        }

        /// <summary>
        /// Gets the value of the activity input.
        /// </summary>
        /// <param name="name">The name of the input to retrieve.</param>
        /// <returns>The value of the input.</returns>
        public IRuntimeValue GetValue(string name)
        {
            // A missing input yields the shared null value instead of an exception, so optional
            // inputs read as empty and required ones fail in IsNotNullOrEmpty.
            if (!_inputs.Contains(name))
            {
                return NullRuntimeValue.Instance;
            }
            return _inputs[name];
        }
    }
}
