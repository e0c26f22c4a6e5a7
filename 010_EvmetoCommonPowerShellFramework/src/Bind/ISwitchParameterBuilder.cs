namespace Evmeto.Common.PowerShellFramework.Bind
{
    /// <summary>
    /// Binds a switch input to the name the activity shows for it.
    /// </summary>
    public interface ISwitchParameterBuilder
    {
        SwitchInputBinding To(string displayName);
    }
}
