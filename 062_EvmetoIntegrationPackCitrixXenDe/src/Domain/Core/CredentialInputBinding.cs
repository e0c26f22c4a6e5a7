/*
 * Input binding for a PSCredential parameter that is built from two activity properties: a user
 * name and a password, named by UserDisplayName and PasswordDisplayName.
 */
using System.Management.Automation;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public class CredentialInputBinding: InputBinding
    {
        /// <summary>
        /// parameterType is stored as ParameterName, and ParameterType is fixed to PSCredential.
        /// </summary>
        public CredentialInputBinding(string parameterType, string userDisplayName, string passwordDisplayName)
            : base(parameterType, typeof (PSCredential))
        {
            UserDisplayName = userDisplayName;
            PasswordDisplayName = passwordDisplayName;
        }

        public string UserDisplayName { get; private set; }

        public string PasswordDisplayName { get; private set; }

        public override void Accept(IInputBindingVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
