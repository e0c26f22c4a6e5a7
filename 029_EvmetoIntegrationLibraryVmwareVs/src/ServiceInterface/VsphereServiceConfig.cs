/*
 * Holds connection settings for a vSphere server and derives the SDK endpoint from the server URL.
 * Id builds a new value-equality key from the current settings each time it is read.
 */
using System;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public class VsphereServiceConfig
    {
        private const string Sdk = "sdk";
        private const string ForwardSlash = "/";
        private const string BackSlash = "\\";

        public VsphereServiceConfigId Id => new VsphereServiceConfigId(this);
        public string UserName { get; set; }
        public string Password { get; set; }
        public string ServerUrl { get; set; }
        public bool SkipCertificateValidation { get; set; }

        /// <summary>
        /// Returns the URL unchanged if it already ends in "sdk", "sdk/" or "sdk\" in any case. It
        /// appends "sdk" after a trailing slash or backslash, and "/sdk" otherwise. A URL ending in
        /// a host name therefore gains "/sdk", one ending in "/" gains "sdk", and a null ServerUrl
        /// throws on the first EndsWith call.
        /// </summary>
        public string ServerUrlSdk
        {
            get
            {
                if (ServerUrl.EndsWith(Sdk, StringComparison.InvariantCultureIgnoreCase))
                {
                    return ServerUrl;
                }

                if (ServerUrl.EndsWith("sdk/", StringComparison.InvariantCultureIgnoreCase))
                {
                    return ServerUrl;
                }

                if (ServerUrl.EndsWith("sdk\\", StringComparison.InvariantCultureIgnoreCase))
                {
                    return ServerUrl;
                }

                if (ServerUrl.EndsWith(ForwardSlash, StringComparison.InvariantCultureIgnoreCase))
                {
                    return ServerUrl + Sdk;
                }

                if (ServerUrl.EndsWith(BackSlash, StringComparison.InvariantCultureIgnoreCase))
                {
                    return ServerUrl + Sdk;
                }

                return ServerUrl + "/sdk";
            }
        }
    }
}
