namespace Evmeto.Common.PowerShellFramework.Bind
{
    /// <summary>
    /// Names the published output that a binding fills.
    /// </summary>
    public interface IOutputBindingBuilder
    {
        OutputBinding To(string name);
    }

    /// <summary>
    /// None publishes values as they are; Json and Csv turn collections into text for single
    /// outputs.
    /// </summary>
    public enum OutputSerializeType
    {
        None,
        Json,
        Csv
    }
}
