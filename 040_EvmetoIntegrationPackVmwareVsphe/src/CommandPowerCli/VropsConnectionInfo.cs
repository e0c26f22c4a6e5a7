/*
 * Settings that VropsScriptBuilder reads to connect; Port defaults to "443", so the port switch is
 * added unless the value is cleared.
 */
namespace Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli
{
    public class VropsConnectionInfo
    {
        public string Server { get; set; }
        public string Port { get; set; } = "443";
        public string UserName { get; set; }
        public string Password { get; set; }
        public string AuthSource { get; set; }
    }
}
