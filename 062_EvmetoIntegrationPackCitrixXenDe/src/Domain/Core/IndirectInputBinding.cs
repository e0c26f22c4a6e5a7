/*
 * Input binding whose cmdlet parameter name is not fixed. InternalNameProvider names an activity
 * property whose value becomes the parameter name, and DisplayName names the property that holds
 * the value. For this reason the base ParameterName stays empty.
 */
using System;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public class IndirectInputBinding : InputBinding
    {
        public string DisplayName { get; private set; }

        public string InternalNameProvider { get; private set; }

        public IndirectInputBinding(string targetNameProvider, Type parameterType, string sourceName)
            : base("", parameterType)
        {
            InternalNameProvider = targetNameProvider;
            DisplayName = sourceName;
        }

        public override void Accept(IInputBindingVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
