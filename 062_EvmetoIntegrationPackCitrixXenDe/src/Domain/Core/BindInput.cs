/*
 * Static entry points for declaring how activity inputs map to cmdlet parameters. Each method
 * starts a new BindingBuilder with the parameter name and the .NET type the input will be
 * converted to. It returns a narrow builder interface whose To call takes the display name and
 * yields the finished binding. Credential and switch parameters record no type here because their
 * binding classes fix it.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Security;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public static class BindInput
    {
        /// <summary>
        /// IEnumerable&lt;string&gt; makes RuntimeValueExtensions.GetValue split the input text at
        /// commas into a trimmed array.
        /// </summary>
        public static IDirectParameterBuilder StringArrayParameter(string name)
        {
            return new BindingBuilder().InputBinding(name, typeof (IEnumerable<string>));
        }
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
            return new BindingBuilder().InputBinding(name, typeof (DateTime));
        }

        public static IIndirectParameterBuilder IndirectStringParameter(string name)
        {
            return new BindingBuilder().IndirectParameter(name, typeof(string));
        }
        
        public static IDirectParameterBuilder IntegerParameter(string name)
        {
            return new BindingBuilder().InputBinding(name, typeof (int));
        }

        public static IDirectParameterBuilder LongParameter(string name)
        {
            return new BindingBuilder().InputBinding(name, typeof(long));
        }

        public static ISwitchParameterBuilder SwitchParameter(string name)
        {
            return new BindingBuilder().SwitchParameter(name);
        }

        public static IDirectParameterBuilder StringParameter(string name)
        {
            return new BindingBuilder().InputBinding(name, typeof (string));
        }

        /// <summary>
        /// SecureString makes GetValue copy the input text character by character into a
        /// SecureString.
        /// </summary>
        public static IDirectParameterBuilder SecureStringParameter(string name)
        {
            return new BindingBuilder().InputBinding(name, typeof(SecureString));
        }
    }
}
