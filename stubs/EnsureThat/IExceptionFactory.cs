// Stand-in for the Ensure.That library: the exception factory that Ensure.ExceptionFactory hands
// to callers' own checks.
using System;

namespace EnsureThat
{
    public interface IExceptionFactory
    {
        ArgumentException ArgumentException(string message, string paramName);
    }

    internal sealed class DefaultExceptionFactory : IExceptionFactory
    {
        public ArgumentException ArgumentException(string message, string paramName)
        {
            return new ArgumentException(message, paramName);
        }
    }
}
