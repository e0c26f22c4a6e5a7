namespace Evmeto.Common.PowerShellFramework.Bind
{
    /// <summary>
    /// Binds an indirect input to the name the activity shows for it.
    /// </summary>
    public interface IIndirectParameterBuilder
    {
        IndirectInputBinding To(string displayName);
    }
}
