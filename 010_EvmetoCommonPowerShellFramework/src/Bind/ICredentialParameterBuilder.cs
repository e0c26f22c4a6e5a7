namespace Evmeto.Common.PowerShellFramework.Bind
{
    /// <summary>
    /// Binds a credential input to two display names, one for the user and one for the password.
    /// </summary>
    public interface ICredentialParameterBuilder
    {
        CredentialInputBinding To(string userDisplayName, string passwordDisplayName);
    }
}
