namespace Evmeto.Common.PowerShellFramework.Context
{
    /// <summary>
    /// Turns an output object into one text value for publishing.
    /// </summary>
    public interface ISerializer
    {
        string Serialize(object value);
    }
}
