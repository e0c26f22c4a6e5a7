/*
 * Input binding for a PowerShell credential parameter, typed as PSCredential, that keeps separate
 * display names for the user and password fields.
 */
using System.Management.Automation;

namespace Evmeto.Common.PowerShellFramework.Bind
{
    public class CredentialInputBinding : InputBinding
    {
        /// <summary>
        /// The first argument is stored as the base ParameterName.
        /// </summary>
        public CredentialInputBinding(string parameterType, string userDisplayName, string passwordDisplayName)
            : base (parameterType, typeof(PSCredential))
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
