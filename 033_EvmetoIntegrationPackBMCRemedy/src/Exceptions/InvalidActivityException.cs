using System;

namespace Evmeto.IntegrationPack.BMC.Remedy.Exceptions
{
    /// <summary>
    /// An activity's inputs can't be used as given.
    /// </summary>
    public class InvalidActivityException : Exception
    {
        public InvalidActivityException(string message) : base(message)
        {
        }
    }
}
