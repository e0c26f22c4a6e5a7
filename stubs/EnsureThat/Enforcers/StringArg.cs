// Stand-in for the Ensure.That library: Ensure.String, checks for a string value. The parts add
// their own checks to it as extension methods.
using System;

namespace EnsureThat.Enforcers
{
    public sealed class StringArg
    {
        public string IsNotNull(string value, string paramName = null)
        {
            return Ensure.Any.IsNotNull(value, paramName);
        }

        public string IsNotNullOrEmpty(string value, string paramName = null)
        {
            IsNotNull(value, paramName);
            if (value.Length == 0)
            {
                throw Ensure.ExceptionFactory.ArgumentException("Empty string is not allowed.", paramName);
            }

            return value;
        }

        /// <summary>
        /// Null passes; a string that is empty or holds only white-space fails.
        /// </summary>
        public string IsNotEmptyOrWhiteSpace(string value, string paramName = null)
        {
            if (value != null && string.IsNullOrWhiteSpace(value))
            {
                throw Ensure.ExceptionFactory.ArgumentException("String must not be empty or white-space.", paramName);
            }

            return value;
        }
    }
}
