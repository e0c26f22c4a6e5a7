/*
 * Supplies the connect and disconnect scripts and arguments for the Vrops commands. Both scripts
 * share one typed param block of Server, Credential, Port and AuthSource, and both take the same
 * argument set built from the context's VropsConnectionInfo. The disconnect script reruns the
 * connect command and pipes its result into Disconnect-OMServer, which is why it reuses the
 * connect parameters and arguments.
 */
using System.Collections.Generic;
using System.Management.Automation;
using System.Text;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Vmware.Vsphere.Config;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli
{
    internal class VropsScriptBuilder : PsScriptBuilder
    {
        /// <summary>
        /// A single source for the names used in the param block, the command switches and the
        /// argument keys, which keeps all three matched.
        /// </summary>
        private static class Parameters
        {
            public const string Server = "Server";
            public const string Credential = "Credential";
            public const string Port = "Port";
            public const string AuthSource = "AuthSource";
        }

        public VropsScriptBuilder(IExecuteContextPowerCli ctx) : base(ctx)
        { }

        public override string FormatConnectScript()
        {
            return FormatScript(ConnectParameters, ConnectScript);
        }

        public override string FormatDisconnectScript()
        {
            return FormatScript(ConnectParameters, DisconnectScript);
        }

        private static string ConnectParameters
        {
            get
            {
                // All four parameters are always declared, even when the command leaves out Port
                // or AuthSource, so every key in the argument dictionary has a parameter to bind
                // to.
                return FormatParameters(new List<Parameter>
                {
                    new Parameter
                    {
                        DataType = typeof(string).FullName,
                        Name = Parameters.Server
                    },
                    new Parameter
                    {
                        DataType = typeof(PSCredential).FullName,
                        Name = Parameters.Credential
                    },
                    new Parameter
                    {
                        DataType = typeof(int).FullName,
                        Name = Parameters.Port
                    },
                    new Parameter
                    {
                        DataType = typeof(string).FullName,
                        Name = Parameters.AuthSource
                    }
                });
            }
        }

        private string ConnectScript
        {
            get
            {
                var sb = new StringBuilder();
                // With Port "443" and an empty AuthSource this gives: Connect-OMServer -Server
                // $Server -Credential $Credential -Force -Port $Port.
                sb.Append($"Connect-OMServer -{Parameters.Server} ${Parameters.Server} -{Parameters.Credential} ${Parameters.Credential} -Force");
                // Optional switches are added only for non-empty values, so an empty value is
                // never handed to the cmdlet.
                if (!Ctx.VropsConnectionInfo.Port.IsNullOrEmpty())
                {
                    sb.Append($" -{Parameters.Port} ${Parameters.Port}");
                }
                if (!Ctx.VropsConnectionInfo.AuthSource.IsNullOrEmpty())
                {
                    sb.Append($" -{Parameters.AuthSource} ${Parameters.AuthSource}");
                }
                return sb.ToString();
            }
        }

        private string DisconnectScript
        {
            get
            {
                var sb = new StringBuilder(ConnectScript);
                // -Confirm:$false suppresses the confirmation prompt, so the disconnect never
                // waits for input.
                sb.Append(" | Disconnect-OMServer -Confirm:$false -Force");
                return sb.ToString();
            }
        }

        public override IDictionary<string, object> BuildConnectArguments()
        {
            // Server, user name and password are checked before the credential is built, so a
            // missing one stops the connect before any script runs.
            ValidateRequiredConfigProperty(Parameters.Server, Ctx.VropsConnectionInfo.Server);
            ValidateRequiredConfigProperty("User Name", Ctx.VropsConnectionInfo.UserName);
            ValidateRequiredConfigProperty("Password", Ctx.VropsConnectionInfo.Password);

            // The plain password is turned into a SecureString for the PSCredential.
            var credential = new PSCredential(Ctx.VropsConnectionInfo.UserName, MakeSecureString(Ctx.VropsConnectionInfo.Password));
            // The dictionary always carries Port and AuthSource, even when they are empty and not
            // referenced by the command.
            return new Dictionary<string, object>
            {
                {Parameters.Server, Ctx.VropsConnectionInfo.Server},
                {Parameters.Credential, credential},
                {Parameters.Port, Ctx.VropsConnectionInfo.Port},
                {Parameters.AuthSource, Ctx.VropsConnectionInfo.AuthSource}
            };
        }

        public override IDictionary<string, object> BuildDisconnectArguments()
        {
            // These are the same arguments as for connect, since the disconnect script runs the
            // connect command first.
            return BuildConnectArguments();
        }
    }
}
