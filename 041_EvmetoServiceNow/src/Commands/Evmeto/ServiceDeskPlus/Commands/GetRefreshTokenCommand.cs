/*
 * Exchanges a user credential and an OAuth client id and secret at an authorization URL for a
 * refresh token, which it writes as a string. It derives from PSCmdlet directly, so it needs no
 * Connection hashtable and runs no license check.
 */
using System;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;

namespace Evmeto.ServiceNow.Commands.Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.Get, "ServiceNowRefreshToken")]
    [OutputType(typeof(string))]
    public sealed class GetRefreshTokenCommand : PSCmdlet
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public string AuthorizationUrl { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string ClientId { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string ClientSecret { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public PSCredential Credential { get; set; }

        protected override void ProcessRecord()
        {
            // Converts the PSCredential into a NetworkCredential so the generator gets the
            // password as plain text rather than as a SecureString.
            var credential = Credential.GetNetworkCredential();

            // new Uri throws if AuthorizationUrl is not a valid absolute URI; ValidateNotNull does
            // not reject an empty string.
            var generator = new TokenGenerator(new Uri(AuthorizationUrl), ClientId, ClientSecret, credential);
            var refreshToken = generator.Generate();

            WriteObject(refreshToken);
        }
    }
}
