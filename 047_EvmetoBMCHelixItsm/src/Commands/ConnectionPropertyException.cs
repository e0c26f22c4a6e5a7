/*
 * Exception for a missing connection field; it carries the field name and a fixed message naming
 * it, and it rejects a null or empty name when constructed.
 */
using System;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Commands
{
    public sealed class ConnectionPropertyException : Exception
    {
        public ConnectionPropertyException(string propertyName)
        {
            PropertyName = Ensure.String.IsNotNullOrEmpty(propertyName, nameof(propertyName));
            Message = $"You must provide a value for the connection field '{propertyName}'";
        }

        public override string Message { get; }

        public string PropertyName { get; }
    }
}
