using System;
using System.Collections.Generic;
using System.Net;
using System.Security;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationPack.Vmware.Vsphere.Config;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli
{
    /// <summary>
    /// Represents the script builder to build the scripts to instantiate the service
    /// for powershell-based custom scripts.
    /// </summary>
    public abstract class PsScriptBuilder : IPsScriptBuilder
    {
        /// <summary>
        /// Subclasses supply the connect and disconnect scripts and arguments; this base holds the
        /// shared formatting and helpers.
        /// </summary>
        protected PsScriptBuilder(Context.IExecuteContextPowerCli ctx)
        {
            this.Ctx = ctx;
        }

        /// <summary>
        /// The context.
        /// </summary>
        protected Context.IExecuteContextPowerCli Ctx { get; }

        /// <summary>
        /// Returns the overall powershell scripts to require common modules.
        /// </summary>
        public abstract string FormatConnectScript();

        public string FormatScript(ScriptConfig scriptConfig, string script)
        {
            return PsScriptFormatter.FormatScript(scriptConfig, script);
        }

        protected string FormatScript(string parameters, string script)
        {
            return PsScriptFormatter.FormatScript(parameters, script);
        }

        /// <summary>
        /// Returns the powershell script to disconnect from module.
        /// </summary>
        /// <returns>The <see cref="T:System.String" />.</returns>
        public abstract string FormatDisconnectScript();

        public IDictionary<string, object> BuildArguments(ScriptConfig scriptConfig)
        {
            var argumentBuilder = new PsScriptArgumentBuilder(Ctx);
            // A null config is passed on as null parameters instead of throwing here.
            return argumentBuilder.BuildArguments(scriptConfig?.Parameters);
        }

        /// <summary>
        /// Builds the arguments for the connect script.
        /// </summary>
        /// <returns>The <see cref="T:System.Collections.Generic.IDictionary`2" />.</returns>
        public abstract IDictionary<string, object> BuildConnectArguments();

        /// <summary>
        /// Builds the arguments for the disconnect script.
        /// </summary>
        /// <returns>The <see cref="T:System.Collections.Generic.IDictionary`2" />.</returns>
        public abstract IDictionary<string, object> BuildDisconnectArguments();

        protected static string FormatParameters(IEnumerable<Parameter> parameters)
        {
            return PsScriptFormatter.FormatParameters(parameters);
        }

        protected static void ValidateRequiredConfigProperty(string propertyName, string propertyValue)
        {
            // Both null and empty values are treated as missing configuration.
            if (string.IsNullOrEmpty(propertyValue))
            {
                throw ExceptionFactory.MissingConfigurationPropertyException(propertyName);
            }
        }

        /// <summary>
        /// Uses NetworkCredential to turn plain text into a SecureString; the empty user name is
        /// unused.
        /// </summary>
        protected static SecureString MakeSecureString(string str)
        {
            var secCred = new NetworkCredential(string.Empty, str);
            // The caller owns the returned SecureString and its disposal.
            return secCred.SecurePassword;
        }
    }
}
