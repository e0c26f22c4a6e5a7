/*
 * Holds three independent yes/no options for a virtual machine deletion, covering its disks,
 * network interfaces and public IPs; each is false by default.
 */
namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class DeleteVmInfo
    {
        public bool DeleteDisks { get; set; }
        public bool DeleteNics { get; set; }
        public bool DeletePublicIps { get; set; }
    }
}
