/*
 * Input binding that copies one activity property, named by DisplayName, into the cmdlet parameter
 * ParameterName after converting it to ParameterType.
 */
using System;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public class DirectInputBinding: InputBinding
    {
        public DirectInputBinding(string parameterName, Type parameterType, string displayName)
            : base(parameterName, parameterType)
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
