/*
 * Input binding for a SwitchParameter. The request builder adds the switch as true only when the
 * named activity property holds true, and otherwise leaves it out.
 */
using System.Management.Automation;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public class SwitchInputBinding : InputBinding
    {
        public SwitchInputBinding(string parameterName, string displayName)
            : base(parameterName, typeof(SwitchParameter))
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
