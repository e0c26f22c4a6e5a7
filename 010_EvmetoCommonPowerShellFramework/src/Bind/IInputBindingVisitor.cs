namespace Evmeto.Common.PowerShellFramework.Bind
{
    /// <summary>
    /// One Visit per binding kind; adding a binding kind needs a new overload here and in every
    /// visitor.
    /// </summary>
    public interface IInputBindingVisitor
    {
        void Visit(DirectInputBinding binding);
        void Visit(SwitchInputBinding binding);
        void Visit(CredentialInputBinding binding);
        void Visit(IndirectInputBinding binding);
    }
}
