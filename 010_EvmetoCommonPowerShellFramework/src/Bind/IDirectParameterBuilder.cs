namespace Evmeto.Common.PowerShellFramework.Bind
{
    /// <summary>
    /// Binds a direct input to the name the activity shows for it.
    /// </summary>
    public interface IDirectParameterBuilder
    {
        DirectInputBinding To(string displayName);
    }
}
