using System;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// The pack's configuration is missing a value or holds one the portal can't be reached with.
    /// </summary>
    public sealed class InvalidConfigurationException : Exception
    {
        public InvalidConfigurationException(string message)
            : base(message)
        {
        }
    }
}
