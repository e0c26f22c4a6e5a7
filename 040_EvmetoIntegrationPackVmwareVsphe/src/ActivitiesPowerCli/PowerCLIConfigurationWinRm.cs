using System.Linq;
using System.Management.Automation.Runspaces;
using System.Management.Automation;
using Evmeto.Common;
using Evmeto.Common.PowerShellFramework;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.ActivitiesPowerCli
{
    /// <summary>
    /// This is the IP configuration base class which includes enterprise wide VMware PowerCli configuration
    /// </summary>
    public abstract class PowerCliConfigurationWinRm
    {
        /// <summary>
        /// Default port for the remote shell, used both as the designer default and as the property
        /// initializer, so the two stay in step. Changing it here changes both, and it should still
        /// be one of the values listed in the port options, which pairs 5985 and 5986 as the plain
        /// and SSL listener ports. A const is required because attribute arguments must be
        /// compile-time constants; a static readonly field would not compile in the attribute.
        /// </summary>
        private const int PowerCliPortDefault = 5986;

        /// <summary>
        /// PowerCLI Server from configuration
        /// </summary>
        [ActivityInput("PowerCLI Server")]
        public string PowerCliServer { get; set; }

        /// <summary>
        /// PowerCLI Username from configuration
        /// </summary>
        [ActivityInput("PowerCLI User Name")]
        public string PowerCliUserName { get; set; }

        /// <summary>
        /// PowerCLI password from configuration
        /// </summary>
        [ActivityInput("PowerCLI Password", PasswordProtected = true)]
        public string PowerCliPassword { get; set; }

        /// <summary>
        /// PowerCLI skip certificate check from configuration
        /// </summary>
        [ActivityInput("PowerCLI Skip CA Check", Default = false)]
        public bool PowerCliSkipCaCheck { get; set; }

        /// <summary>
        /// PowerCLI skip certificate check from configuration
        /// </summary>
        [ActivityInput("PowerCLI Skip CN Check", Default = false)]
        public bool PowerCliSkipCnCheck { get; set; }

        /// <summary>
        /// PowerCLI skip revocation check from configuration
        /// </summary>
        [ActivityInput("PowerCLI Skip Revocation Check", Default = false)]
        public bool PowerCliSkipRevocationCheck { get; set; }

        /// <summary>
        /// PowerCLI port from configuration
        /// </summary>
        [ActivityInput("PowerCLI Port", Options = "80,443,5985,5986", Default = PowerCliPortDefault)]
        public int PowerCliPort { get; set; } = PowerCliPortDefault;

        /// <summary>
        /// PowerCLI use SSL from configuration
        /// </summary>
        [ActivityInput("PowerCLI Use SSL", Default = true)]
        public bool PowerCliUseSsl { get; set; } = true;
    }
}
