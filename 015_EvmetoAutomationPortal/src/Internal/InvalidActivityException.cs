using System;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// An activity was run with inputs or filters it cannot work with.
    /// </summary>
    public sealed class InvalidActivityException : Exception
    {
        public InvalidActivityException(string message)
            : base(message)
        {
        }
    }
}
