/*
 * One mutable builder that implements every binding builder interface. A setup call stores the
 * target name and, where given, the type and serialization mode in fields. It then returns this,
 * typed as the narrow interface for that kind, so the caller can only reach the matching To
 * method, which copies the stored fields into a new binding object. Fields are never reset, so a
 * reused instance carries values from earlier setup calls. BindInput and BindOutput avoid this by
 * creating a new builder each time.
 */
using System;

namespace Evmeto.Common.PowerShellFramework.Bind
{
    public class BindingBuilder : ISwitchParameterBuilder, IDirectParameterBuilder, ICredentialParameterBuilder,
        IIndirectParameterBuilder, IOutputBindingBuilder
    {
        private string _targetName;
        private Type _targetType;
        private OutputSerializeType _serializeType;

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

        public IOutputBindingBuilder OutputBinding(string name, Type type, OutputSerializeType serializeType)
        {
            _targetName = name;
            _targetType = type;
            _serializeType = serializeType;
            return this;
        }

        /// <summary>
        /// Leaves _serializeType as it was; on a fresh builder that is the enum's default value.
        /// </summary>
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

        public CredentialInputBinding To(string userDisplayName, string passwordDisplayName)
        {
            return new CredentialInputBinding(_targetName, userDisplayName, passwordDisplayName);
        }

        /// <summary>
        /// The switch, direct and output To methods share the signature To(string) but have
        /// different return types, so they are implemented explicitly. The caller reaches them only
        /// through the interface returned by the setup call.
        /// </summary>
        SwitchInputBinding ISwitchParameterBuilder.To(string displayDisplayName)
        {
            return new SwitchInputBinding(_targetName, displayDisplayName);
        }

        DirectInputBinding IDirectParameterBuilder.To(string displayDisplayName)
        {
            return new DirectInputBinding(_targetName, _targetType, displayDisplayName);
        }

        public IndirectInputBinding To(string displayName)
        {
            return new IndirectInputBinding(_targetName, _targetType, displayName);
        }

        OutputBinding IOutputBindingBuilder.To(string name)
        {
            return new OutputBinding(_targetName, _targetType, _serializeType, name);
        }
    }
}
