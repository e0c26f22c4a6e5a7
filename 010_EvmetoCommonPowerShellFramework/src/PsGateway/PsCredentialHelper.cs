using System.Management.Automation;
using System.Security;

namespace Evmeto.Common.PowerShellFramework.PsGateway
{
    /// <summary>
    /// Helper class to encapusulate Powershell credential creation and isolate dependency on the new PowerShell.
    /// </summary>
    public static class PsCredentialHelper
    {
        /// <summary>
        /// The password is passed as plain text; it is copied into a SecureString here for the
        /// PSCredential.
        /// </summary>
        public static PSCredential Create(string userName, string password)
        {
            return new PSCredential(userName, MakesSecureString(password));
        }

        public static SecureString MakesSecureString(string str)
        {
            var ss = new SecureString();
            // A null password throws here; callers such as PsConnectionInfo.Create reject null or
            // empty first.
            foreach (char c in str.ToCharArray())
            {
                ss.AppendChar(c);
            }
            return ss;
        }
    }
}
