// Stand-in for the Ensure.That library: Ensure.Any, checks for a value of any type.
using System;
using System.Collections.Generic;

namespace EnsureThat.Enforcers
{
    public sealed class AnyArg
    {
        public T IsNotNull<T>(T value, string paramName = null)
        {
            if (value == null)
            {
                throw new ArgumentNullException(paramName, "Value can not be null.");
            }

            return value;
        }

        public T IsNotDefault<T>(T value, string paramName = null) where T : struct
        {
            if (EqualityComparer<T>.Default.Equals(value, default))
            {
                throw Ensure.ExceptionFactory.ArgumentException($"Value can not be the default value of {typeof(T).Name}.", paramName);
            }

            return value;
        }
    }
}
