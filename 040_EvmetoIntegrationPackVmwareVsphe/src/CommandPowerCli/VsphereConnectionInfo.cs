/*
 * Settings that VsphereScriptBuilder reads to connect; Port defaults to "443", so -Port is added
 * unless the value is cleared.
 */
namespace Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli
{
    public class VsphereConnectionInfo
    {
        public string Server { get; set; }
        public string Port { get; set; } = "443";
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Protocol { get; set; }
    }
}
