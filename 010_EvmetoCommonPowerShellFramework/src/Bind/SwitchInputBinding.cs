/*
 * Input binding for a switch parameter. The constructor fixes its type to SwitchParameter, so only
 * the parameter name and display name come from the builder.
 */
using System.Management.Automation;

namespace Evmeto.Common.PowerShellFramework.Bind
{
    public class SwitchInputBinding : InputBinding
    {
        public SwitchInputBinding(string parameterName, string displayName) : base(parameterName, typeof(SwitchParameter))
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; private set; }

        public override void Accept(IInputBindingVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
