namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
}
