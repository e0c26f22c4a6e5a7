/*
 * Turns plain-text user names and passwords into the PSCredential and SecureString types that
 * PowerShell parameters expect.
 */
using System.Management.Automation;
using System.Security;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public static class CredentialHelper
    {
        public static PSCredential Create(string userName, string password)
        {
            return new PSCredential(userName, MakesSecureString(password));
        }

        public static SecureString MakesSecureString(string str)
        {
            var securePw = new SecureString();
            // A null string throws NullReferenceException at ToCharArray; an empty string gives an
            // empty SecureString.
            foreach (var c in str.ToCharArray())
            {
                securePw.AppendChar(c);
            }
            return securePw;
        }
    }
}
