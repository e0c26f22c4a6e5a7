namespace Evmeto.Common.PowerShellFramework.PsGateway
{
    /// <summary>
    /// A warning written by a PowerShell command.
    /// </summary>
    public interface IPsWarning
    {
        string Message { get; }
    }
}
