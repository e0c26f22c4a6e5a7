using System;

namespace Evmeto.Common.PowerShellFramework.PsGateway
{
    /// <summary>
    /// A result object of a PowerShell command, read by property name.
    /// </summary>
    public interface IPsObject
    {
        object GetValue(string name);
        object GetValue(string name, Type typeHint);
        T GetValue<T>(string name);
    }
}
