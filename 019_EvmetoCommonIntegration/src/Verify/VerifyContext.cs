using Evmeto.Common.Integration.Activity.Request;
using Evmeto.Common.Integration.Exception;
using Evmeto.Common.Integration.Extensions;

namespace Evmeto.Common.Integration.Verify
{
    /// <summary>
    /// Context for value verification.
    /// </summary>
    public class VerifyContext : IVerifyContext
    {
        /// <summary>
        /// Create a new instance of the <see cref="VerifyContext"/> class.
        /// </summary>
        /// <param name="name">Name of the input value.</param>
        /// <param name="value">Value to verify.</param>
        public VerifyContext(string name, RuntimeValue value)
        {
            // Name is used only to build exception messages; it is not checked against any input
            // collection.
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Gets the name of the verification target.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the value of the verification target.
        /// </summary>
        public RuntimeValue Value { get; private set; }

        /// <summary>
        /// Verify that the value is not null or an empty string. A null value is considered empty.
        /// </summary>
        /// <returns>The target of the verification.</returns>
        public IVerifyContext IsNotNullOrEmpty()
        {
            // This checks the string form of the value, so both a null and "" fail.
            if (Value.IsNullOrEmpty())
            {
                throw new RunbookException(ExceptionMessages.Verify_IsNotNullOrEmpty, Name);
            }

            return this;
        }

        /// <summary>
        /// Verify that the value is not null, an empty string or white space only.
        /// </summary>
        /// <returns>The target of the verification.</returns>
        public IVerifyContext IsNotNullOrWhitespace()
        {
            // Whitespace-only text such as "   " fails as well as null and empty.
            if (Value.IsNullOrWhiteSpace())
            {
                throw new RunbookException(ExceptionMessages.Verify_IsNotNullOrWhiteSpace, Name);
            }

            return this;
        }

        /// <summary>
        /// Verifies that the value begins with the specified prefix.
        /// </summary>
        /// <param name="prefix">Prefix to test.</param>
        /// <returns>The target of the verification.</returns>
        public IVerifyContext StartsWith(string prefix)
        {
            // The string StartsWith is culture-sensitive and case-sensitive here.
            if (!Value.AsString().StartsWith(prefix))
            {
                throw new RunbookException(ExceptionMessages.Verify_StartsWith, Name, prefix);
            }

            return this;
        }

        /// <summary>
        /// Verifies that the value ends with the specified suffix.
        /// </summary>
        /// <param name="suffix">Suffix to test.</param>
        /// <returns>The target of the verification.</returns>
        public IVerifyContext EndsWith(string suffix)
        {
            // The string EndsWith is culture-sensitive and case-sensitive, like StartsWith.
            if (!Value.AsString().EndsWith(suffix))
            {
                throw new RunbookException(ExceptionMessages.Verify_EndsWith, Name, suffix);
            }

            return this;
        }

        /// <summary>
        /// Verifies that the value contains the specified substring.
        /// </summary>
        /// <param name="substring">Substring to test.</param>
        /// <returns>The target of the verification.</returns>
        public IVerifyContext Contains(string substring)
        {
            // Contains uses an ordinal, case-sensitive match.
            if (!Value.AsString().Contains(substring))
            {
                throw new RunbookException(ExceptionMessages.Verify_Contains, Name, substring);
            }

            return this;
        }

        /// <summary>
        /// Verifies that the value can be converted into an integer.
        /// </summary>
        /// <returns>An integer validation context.</returns>
        public VerifyContext<int> IsInteger()
        {
            // The value is parsed once to test it and again by AsInt32, so both must accept the
            // same input; values outside the Int32 range fail the test.
            if (Value.IsInteger())
            {
                return new VerifyContext<int>(Name, Value.AsInt32());
            }

            throw new RunbookException(ExceptionMessages.Verify_IsInteger, Name);
        }

        /// <summary>
        /// Verifies that the value can be converted into a decimal.
        /// </summary>
        /// <returns>A decimal validation context.</returns>
        public VerifyContext<decimal> IsDecimal()
        {
            // A successful check returns a typed context, so the numeric checks can be chained on
            // the converted value.
            if (Value.IsDecimal())
            {
                return new VerifyContext<decimal>(Name, Value.AsDecimal());
            }

            throw new RunbookException(ExceptionMessages.Verify_IsDecimal, Name);
        }

        /// <summary>
        /// Verifies that the value can be converted into a double.
        /// </summary>
        /// <returns>A double validation context.</returns>
        public VerifyContext<double> IsDouble()
        {
            // A successful check returns a double context, which the double range checks extend.
            if (Value.IsDouble())
            {
                return new VerifyContext<double>(Name, Value.AsDouble());
            }

            throw new RunbookException(ExceptionMessages.Verify_IsDouble, Name);
        }

        /// <summary>
        /// Verifies that the value can be converted into a date and time.
        /// </summary>
        /// <returns>A DateTime validation context.</returns>
        public VerifyContext<System.DateTime> IsDateTime()
        {
            // Only the exact "yyyy-MM-ddTHH:mm:ss" form passes this check.
            if (Value.IsDateTime())
            {
                return new VerifyContext<System.DateTime>(Name, Value.AsDateTime());
            }

            throw new RunbookException(ExceptionMessages.Verify_IsDateTime, Name);
        }
    }
}
