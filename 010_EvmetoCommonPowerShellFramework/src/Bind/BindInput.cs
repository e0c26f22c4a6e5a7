/*
 * Static entry points for declaring input parameter bindings. Each method creates a fresh
 * BindingBuilder, records the parameter name and, for direct and indirect kinds, its CLR type, and
 * returns the builder through a narrow interface whose To call produces the finished binding. For
 * example, StringParameter("Server").To("Server Name") yields a DirectInputBinding with
 * ParameterName "Server", ParameterType string and DisplayName "Server Name".
 */
using System;
using System.Collections.Generic;
using System.Security;

namespace Evmeto.Common.PowerShellFramework.Bind
{
    public static class BindInput
    {
        /// <summary>
        /// No type is recorded here. The resulting CredentialInputBinding fixes its own type as
        /// PSCredential and takes separate user and password display names in To.
        /// </summary>
        public static ICredentialParameterBuilder CredentialParameter(string name)
        {
            return new BindingBuilder().CredentialParameter(name);
        }

        public static IDirectParameterBuilder BoolParameter(string name)
        {
            return new BindingBuilder().InputBinding(name, typeof (bool));
        }

        public static IDirectParameterBuilder DateTimeParameter(string name)
        {
            return new BindingBuilder().InputBinding(name, typeof(DateTime));
        }

        public static IDirectParameterBuilder IntegerParameter(string name)
        {
            return new BindingBuilder().InputBinding(name, typeof(int));
        }

        /// <summary>
        /// List parameters are typed as IEnumerable&lt;int&gt; rather than as an array or a List.
        /// </summary>
        public static IDirectParameterBuilder IntegerListParameter(string name)
        {
            return new BindingBuilder().InputBinding(name, typeof(IEnumerable<int>));
        }

        public static IDirectParameterBuilder LongParameter(string name)
        {
            return new BindingBuilder().InputBinding(name, typeof(long));
        }

        /// <summary>
        /// Like credentials, switches pass no type, because SwitchInputBinding sets SwitchParameter
        /// itself.
        /// </summary>
        public static ISwitchParameterBuilder SwitchParameter(string name)
        {
            return new BindingBuilder().SwitchParameter(name);
        }

        public static IDirectParameterBuilder StringParameter(string name)
        {
            return new BindingBuilder().InputBinding(name, typeof(string));
        }

        public static IDirectParameterBuilder StringListParameter(string name)
        {
            return new BindingBuilder().InputBinding(name, typeof(IEnumerable<string>));
        }

        public static IDirectParameterBuilder SecureStringParameter(string name)
        {
            return new BindingBuilder().InputBinding(name, typeof(SecureString));
        }

        public static IIndirectParameterBuilder IndirectStringParameter(string name)
        {
            return new BindingBuilder().IndirectParameter(name, typeof(string));
        }
    }
}
