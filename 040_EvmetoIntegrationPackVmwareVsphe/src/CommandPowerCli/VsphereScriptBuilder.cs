/*
 * Supplies the connect and disconnect scripts and arguments for the Vsphere commands, using
 * VsphereConnectionInfo from the execute context. One typed param block of Server, Credential,
 * Port and Protocol serves both scripts, and both receive the same argument set. Disconnecting
 * runs Connect-ViServer again and pipes its connection into Disconnect-VIServer, so the connect
 * validation also applies to disconnect.
 */
using System.Collections.Generic;
using System.Text;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Vmware.Vsphere.Config;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Exception = Evmeto.Common.Integration.Exception.RunbookException;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli
{
    internal class VsphereScriptBuilder : PsScriptBuilder
    {
        /// <summary>
        /// These names are shared by the param block and the argument keys, but the script text
        /// below spells them out as literals, so renaming one here means editing that text too.
        /// </summary>
        private static class Parameters
        {
            public const string Server = "Server";
            public const string Credential = "Credential";
            public const string Port = "Port";
            public const string Protocol = "Protocol";
        }

        public VsphereScriptBuilder(IExecuteContextPowerCli ctx) : base(ctx)
        {}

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
                // All four parameters are declared regardless of which switches the command uses,
                // so each key of the argument dictionary has a parameter to bind to.
                return FormatParameters(new List<Parameter>
                {
                    new Parameter
                    {
                        DataType = typeof(string).FullName,
                        Name = Parameters.Server
                    },
                    new Parameter
                    {
                        DataType = typeof(System.Management.Automation.PSCredential).FullName,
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
                        Name = Parameters.Protocol
                    }
                });
            }
        }

        private string ConnectScript
        {
            get
            {
                var sb = new StringBuilder();
                // With Port "443" and Protocol "https" the command becomes: Connect-ViServer
                // -Server $Server -Credential $Credential -Force -Port $Port -Protocol $Protocol.
                sb.Append("Connect-ViServer -Server $Server -Credential $Credential -Force");
                // Switches are appended only for non-empty values; clearing Port drops -Port
                // altogether.
                if (!Ctx.VsphereConnectionInfo.Port.IsNullOrEmpty())
                {
                    sb.Append(" -Port $Port");
                }
                if (!Ctx.VsphereConnectionInfo.Protocol.IsNullOrEmpty())
                {
                    sb.Append(" -Protocol $Protocol");
                }
                return sb.ToString();
            }
        }

        private string DisconnectScript
        {
            get
            {
                var sb = new StringBuilder(ConnectScript);
                // The pipe hands the connection just opened to Disconnect-VIServer, and
                // -Confirm:$false keeps it from prompting.
                sb.Append(" | Disconnect-VIServer -Confirm:$false -Force");
                return sb.ToString();
            }
        }

        public override IDictionary<string, object> BuildConnectArguments()
        {
            // A missing server, user name or password stops the run here, before any PowerShell is
            // executed.
            ValidateRequiredConfigProperty("Server", Ctx.VsphereConnectionInfo.Server);
            ValidateRequiredConfigProperty("User Name", Ctx.VsphereConnectionInfo.UserName);
            ValidateRequiredConfigProperty("Password", Ctx.VsphereConnectionInfo.Password);

            // The password is converted to a SecureString to build the PSCredential that is passed
            // as $Credential.
            var credential = new System.Management.Automation.PSCredential(Ctx.VsphereConnectionInfo.UserName, MakeSecureString(Ctx.VsphereConnectionInfo.Password));
            // Port and Protocol are always included, even when they are empty.
            return new Dictionary<string, object>
            {
                {Parameters.Server, Ctx.VsphereConnectionInfo.Server},
                {Parameters.Credential, credential},
                {Parameters.Port, Ctx.VsphereConnectionInfo.Port},
                {Parameters.Protocol, Ctx.VsphereConnectionInfo.Protocol}
            };
        }

        public override IDictionary<string, object> BuildDisconnectArguments()
        {
            // Reuses the connect arguments because the disconnect script starts with the connect
            // command.
            return BuildConnectArguments();
        }
    }
}
