/*
 * Builds an "add" spec for one SCSI controller whose class is picked from an exact, case-sensitive
 * type name; any other name, including null, throws. Every controller built here goes on bus 0
 * with no bus sharing.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ConfigSpec.Factory
{
    public class ScsiControllerConfigSpecFactory
    {
        public static VirtualDeviceConfigSpec ScsiControllerSpec(string controllerType, int controllerKey)
        {
            VirtualSCSIController scsiController;
            switch (controllerType)
            {
                case "ParaVirtualSCSIController":
                    scsiController = new ParaVirtualSCSIController();
                    break;
                case "VirtualLsiLogicController":
                    scsiController = new VirtualLsiLogicController();
                    break;
                case "VirtualLsiLogicSASController":
                    scsiController = new VirtualLsiLogicSASController();
                    break;
                case "VirtualBusLogicController":
                    scsiController = new VirtualBusLogicController();
                    break;
                default:
                    throw new VsphereServiceException(String.Format(CultureInfo.InvariantCulture, "Unknown SCSI controller {0}", controllerType));
            }

            scsiController.BusNumber = 0;
            // The caller supplies the key, so disk specs that attach to this controller must use
            // the same value.
            scsiController.Key = controllerKey;
            scsiController.SharedBus = VirtualSCSISharing.noSharing;

            var scsiControllerSpec = new VirtualDeviceConfigSpec
            {
                Operation = VirtualDeviceConfigSpecOperation.add,
                Device = scsiController
            };
            return scsiControllerSpec;
        }
    }
}
