using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Exception;
using Evmeto.Common.Integration.Extensions;

namespace Evmeto.Common.Integration.Verify
{
    /// <summary>
    /// Validation methods for boolean values.
    /// </summary>
    public static class VerifyBoolExtensions
    {
        /// <summary>
        /// Verify that the value is true.
        /// </summary>
        /// <param name="context">Verification context.</param>
        /// <returns>The verification context.</returns>
        public static VerifyContext<bool> IsTrue(this VerifyContext<bool> context)
        {
            // Only a false value fails; the context is returned unchanged so further checks can be
            // chained.
            if (!context.Value)
            {
                throw new RunbookException(ExceptionMessages.Verify_IsTrue.FormatWith(context.Name));
            }

            return context;
        }

        /// <summary>
        /// Verify that the value is false.
        /// </summary>
        /// <param name="context">Verification context.</param>
        /// <returns>The verification context.</returns>
        public static VerifyContext<bool> IsFalse(this VerifyContext<bool> context)
        {
            // Only a true value fails, mirroring IsTrue.
            if (context.Value)
            {
                throw new RunbookException(ExceptionMessages.Verify_IsFalse.FormatWith(context.Name));
            }

            return context;
        }
    }
}
