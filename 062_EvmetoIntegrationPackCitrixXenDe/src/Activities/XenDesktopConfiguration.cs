/*
 * Holds the connection settings that activities receive as Orchestrator inputs: the server and SDK
 * host with their ports, the admin user and password, and four SSL check switches. Every property
 * except the password is also published back as an output under the same label. Ports are strings
 * chosen from 80, 443, 5985 and 5986, and default to 80 for the server and 5985 for the SDK host.
 * The computed address joins the server and its port.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Globalization;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Activities
{
    [ActivityData("XenDesktop Configuration")]
    public class XenDesktopConfiguration
    {
        public XenDesktopConfiguration()
        {
        }

        [ActivityInput("XenDesktop Server")]
        [ActivityOutput("XenDesktop Server")]
        public string XenDesktopServer { get; set; }

        [ActivityInput("XenDesktop Server Port", Options = "80,443,5985,5986", Default = "80")]
        [ActivityOutput("XenDesktop Server Port")]
        public string XenDesktopServerPort { get; set; }

        [ActivityInput("XenDesktop SDK Host", Default = "localhost")]
        [ActivityOutput("XenDesktop SDK Host")]
        public string XenDesktopSdkHost { get; set; }

        [ActivityInput("XenDesktop SDK Host Port", Options = "80,443,5985,5986", Default = "5985")]
        [ActivityOutput("XenDesktop SDK Host Port")]
        public string XenDesktopSdkHostPort { get; set; }

        [ActivityInput("XenDesktop Admin User")]
        [ActivityOutput("XenDesktop Admin User")]
        public string XenDesktopUser { get; set; }

        /// <summary>
        /// The password is the only input here without an ActivityOutput attribute, so it is not
        /// published back as an output. PasswordProtected marks it as a secret input.
        /// </summary>
        [ActivityInput("XenDesktop Admin User Password", PasswordProtected = true)]
        public string XenDesktopUserPassword { get; set; }

        [ActivityInput("Use SSL", Default = false)]
        [ActivityOutput("Use SSL")]
        public bool UseSsl { get; set; }

        [ActivityInput("Skip CA Check", Default = false)]
        [ActivityOutput("Skip CA Check")]
        public bool SkipCaCheck { get; set; }

        [ActivityInput("Skip CN Check", Default = false)]
        [ActivityOutput("Skip CN Check")]
        public bool SkipCnCheck { get; set; }

        [ActivityInput("Skip Revocation Check", Default = false)]
        [ActivityOutput("Skip Revocation Check")]
        public bool SkipRevocationCheck { get; set; }

        /// <summary>
        /// Joins the server and port with a colon, formatted with the invariant culture. For
        /// example, server "host1" and port "80" give "host1:80". A null server gives ":80" because
        /// string.Format writes null as empty text.
        /// </summary>
        public string XenDesktopAdminAddress => string.Format(CultureInfo.InvariantCulture, "{0}:{1}", XenDesktopServer, XenDesktopServerPort);
    }
}
