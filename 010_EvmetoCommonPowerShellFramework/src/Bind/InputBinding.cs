/*
 * Abstract base for input bindings, holding the parameter name and CLR type. Each derived kind
 * overrides Accept to call visitor.Visit(this), so the visitor overload matching that kind is
 * chosen.
 */
using System;

namespace Evmeto.Common.PowerShellFramework.Bind
{
    public abstract class InputBinding
    {
        public abstract void Accept(IInputBindingVisitor visitor);

        protected InputBinding(string parameterName, Type parameterType)
        {
            ParameterName = parameterName;
            ParameterType = parameterType;
        }

        public string ParameterName { get; set; }
        public Type ParameterType { get; set; }
    }
}
