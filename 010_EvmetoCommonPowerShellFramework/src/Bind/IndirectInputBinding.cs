/*
 * Input binding whose target parameter name is not fixed. The base ParameterName is left empty,
 * and the builder's target name is kept in InternalNameProvider alongside the display name.
 */
using System;

namespace Evmeto.Common.PowerShellFramework.Bind
{
    public class IndirectInputBinding : InputBinding
    {
        public IndirectInputBinding(string targetNameProvider, Type parameterType, string sourceName) : base ("", parameterType)
        {
            InternalNameProvider = targetNameProvider;
            DisplayName = sourceName;
        }

        public string DisplayName { get; private set; }
        public string InternalNameProvider { get; private set; }

        public override void Accept(IInputBindingVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
