using Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions;
using Evmeto.IntegrationPack.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain
{
    /// <summary>
    /// Represents a verification context used to verify inputs.
    /// </summary>
    public class InputValidationContext : IInputValidationContext
    {
        /// <summary>
        /// Create new instance of the <c>InputValidationContext</c> class.
        /// </summary>
        /// <param name="name">The name of the input.</param>
        /// <param name="value">The value of the input.</param>
        public InputValidationContext(string name, IRuntimeValue value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Gets the name of the input in the context.
        /// </summary>
        /// <result>The name of the input.</result>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the value of the input in the context.
        /// </summary>
        /// <result>The value of the input.</result>
        public IRuntimeValue Value { get; private set; }

        /// <summary>
        /// Verifies that the input is not null or empty.
        /// </summary>
        /// <returns>The <c>IInputValidationContext</c> object instance.</returns>
        public IInputValidationContext IsNotNullOrEmpty()
        {
            // Value is never null when built by VerifyContext.VerifyThat, since missing inputs
            // arrive as NullRuntimeValue.
            if (Value.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingRequiredInputException(Name);
            }

            // Returns this so checks can be chained, such as
            // IsNotNullOrEmpty().IsGreaterOrEqualThan(1).
            return this;
        }

        /// <summary>
        /// Verifies that the input value is greater than or equal to the specified value.
        /// </summary>
        /// <param name="value">The value for comparison.</param>
        /// <returns>The <c>IInputValidationContext</c> object instance.</returns>
        public IInputValidationContext IsGreaterOrEqualThan(int value)
        {
            // A missing value fails here with the range message, not the missing-input one; the
            // bound is inclusive, so with value 1, 1 passes and 0 fails.
            if (Value.IsNullOrEmpty() || Value.AsInt32() < value)
            {
                throw ExceptionFactory.InvalidInputException("The '{0}' must be greater than or equal to {1}.", Name, value);
            }

            return this;
        }
    }
}
