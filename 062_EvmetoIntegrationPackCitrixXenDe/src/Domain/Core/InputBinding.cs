/*
 * Base of the input binding kinds. Accept does double dispatch, so a visitor such as the request
 * builder's binder receives the concrete binding type.
 */
using System;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public abstract class InputBinding
    {
        public String ParameterName { get; set; }
        public Type ParameterType { get; set; }

        protected InputBinding(string parameterName, Type parameterType)
        {
            ParameterName = parameterName;
            ParameterType = parameterType;
        }

        public abstract void Accept(IInputBindingVisitor visitor);
    }
}
