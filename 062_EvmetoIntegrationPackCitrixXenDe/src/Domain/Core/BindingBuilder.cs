/*
 * Fluent builder that produces each input binding kind and the output binding from one mutable
 * object. A start method stores the target name, and the type where it takes one. It then returns
 * this same object typed as the interface for that kind, so the caller can reach only the matching
 * To method. To copies the stored values into a new binding. Because the state lives in two
 * fields, each chain should begin on a new builder, as BindInput and BindOutput do.
 */
using System;
using System.Management.Automation;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public class BindingBuilder :
        ISwitchParameterBuilder, IDirectParameterBuilder,
        ICredentialParameterBuilder, IIndirectParameterBuilder, IOutputBindingBuilder
    {
        private string _targetName;
        /// <summary>
        /// The credential, switch and name-only output starts leave this unset; a reused builder
        /// would still carry the type from its previous start.
        /// </summary>
        private Type _targetType;

        public ICredentialParameterBuilder CredentialParameter(string name)
        {
            _targetName = name;
            return this;
        }
        
        public IIndirectParameterBuilder IndirectParameter(string name, Type type)
        {
            _targetName = name;
            _targetType = type;

            return this;
        }

        public ISwitchParameterBuilder SwitchParameter(string name)
        {
            _targetName = name;
            return this;
        }

        public IDirectParameterBuilder InputBinding(string name, Type type)
        {
            _targetName = name;
            _targetType = type;
            return this;
        }

        public IOutputBindingBuilder OutputBinding(string name, Type type)
        {
            _targetName = name;
            _targetType = type;
            return this;
        }

        public IOutputBindingBuilder OutputBinding(string name)
        {
            _targetName = name;
            return this;
        }

        /// <summary>
        /// Takes separate display names for the user and the password; the request builder binds
        /// the credential only when the command has both.
        /// </summary>
        public CredentialInputBinding To(string userDisplayName, string passwordDiplayName)
        {
            return new CredentialInputBinding(_targetName, userDisplayName, passwordDiplayName);
        }

        SwitchInputBinding ISwitchParameterBuilder.To(string displayDisplayName)
        {
            return new SwitchInputBinding(_targetName, displayDisplayName);
        }

        DirectInputBinding IDirectParameterBuilder.To(string displayDisplayName)
        {
            return new DirectInputBinding(_targetName, _targetType, displayDisplayName);
        }

        /// <summary>
        /// The stored name is passed on as the name provider, not as the parameter name; the real
        /// parameter name is read from that property when inputs are bound.
        /// </summary>
        public IndirectInputBinding To(string displayName)
        {
            return new IndirectInputBinding(_targetName, _targetType, displayName);
        }

        OutputBinding IOutputBindingBuilder.To(string name)
        {
            return new OutputBinding(_targetName, _targetType, name);
        }
    }
}
