/*
 * Names the keys of the Connection hashtable; LicenseKey matches the key that VsphereCmdBase reads
 * for its license check.
 */
namespace Evmeto.Vmware.Vsphere.Common.Strings
{
    public static class Config
    {
        public const string ServerUrl               = "ServerUrl";
        public const string User                    = "User";
        public const string Password                = "Password";
        public const string SkipCertificateValidation = "SkipCertificateValidation";
        public const string LicenseKey              = "LicenseKey";
    }
}
