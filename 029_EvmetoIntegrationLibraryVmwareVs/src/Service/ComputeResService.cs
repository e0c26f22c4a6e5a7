/*
 * Reads what a vSphere compute resource (a host or a cluster) can offer virtual machines: guest OS
 * entries, disk and SCSI controllers, NIC types, CD-ROM backings and the default IDE controller.
 * It also lists compute resources. Most per-resource lookups start in GetConfigOption:
 * GetEnvBrowser resolves the resource's environment browser, and the VirtualMachineConfigOption
 * comes through VsphereCache, after which the method scans its guest OS descriptors, default
 * devices or hardware options. Listing methods call FindEntityViews for ComputeResource or
 * ClusterComputeResource and then either return wrapped results or push each one into a publisher.
 * Listings scoped to a datacenter also match the results against the folders from
 * VsphereSvc.Folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
    /// <summary>
    /// Holds no instance state of its own, so every call queries the server again, apart from what
    /// VsphereCache hands back.
    /// </summary>
    public class ComputeResService : ServiceUtility, IComputeResService
    {
        /// <summary>
        /// These are the only controller type names that GetSupportedScsiControllers lets through;
        /// any other name the guest OS reports, such as an IDE or SATA controller, is dropped.
        /// </summary>
        private static readonly List<string> PossibleScsiControllers = new List<string> { "ParaVirtualSCSIController", "VirtualLsiLogicController", "VirtualLsiLogicSASController", "VirtualBusLogicController" };

        public ComputeResService(VimClient vimClient, IVsphereService vsphereSvc) : base(vimClient, vsphereSvc)
        {

        }

        /// <summary>
        /// Returns the supported controller list of the first descriptor whose Id equals guestOsId,
        /// sorted by invariant culture. When no descriptor matches, it returns an empty list.
        /// </summary>
        public ICollection<string> GetSupportedDiskControllers(MoRef computeResRef, string guestOsId)
        {
            var configOptions = GetConfigOption(computeResRef);
            foreach (var guestOs in configOptions.GuestOSDescriptor)
            {
                if (guestOs.Id != guestOsId)
                    continue;
                var scsiControllers = guestOs.SupportedDiskControllerList.ToList();
                // Sorting gives callers a stable order that doesn't depend on the order the server
                // reports.
                scsiControllers.Sort(StringComparer.InvariantCulture);
                return scsiControllers;
            }
            return new List<string>();
        }

        /// <summary>
        /// Keeps the sorted order of GetSupportedDiskControllers. For example, if that method
        /// returns "ParaVirtualSCSIController" and "VirtualIDEController", only
        /// "ParaVirtualSCSIController" comes back.
        /// </summary>
        public ICollection<string> GetSupportedScsiControllers(MoRef computeResRef, string guestOsId)
        {
            List<string> scsiControllers = new List<string>();
            foreach (string diskController in GetSupportedDiskControllers(computeResRef, guestOsId))
            {
                if (PossibleScsiControllers.Contains(diskController))
                {
                    scsiControllers.Add(diskController);
                }
            }
            return scsiControllers;
        }

        /// <summary>
        /// Falls back to "VirtualLsiLogicController" in three cases: guestOsId is null or empty, no
        /// descriptor has that Id, or the matching descriptor has no recommendation. A null or
        /// empty guestOsId returns before any server call is made.
        /// </summary>
        public string GetRecommendedScsiController(MoRef computeResRef, string guestOsId)
        {
            if (string.IsNullOrEmpty(guestOsId))
            {
                return "VirtualLsiLogicController";
            }
            foreach (var guestOs in GetConfigOption(computeResRef).GuestOSDescriptor)
            {
                if (guestOs.Id != guestOsId)
                    continue;
                if (String.IsNullOrEmpty(guestOs.RecommendedSCSIController))
                    break;
                return guestOs.RecommendedSCSIController;
            }
            return "VirtualLsiLogicController";
        }

        /// <summary>
        /// Matches the full name exactly and is case-sensitive. It returns an empty string, not
        /// null, when nothing matches.
        /// </summary>
        public string GetGuestOsId(MoRef computeResRef, string guestOsFullName)
        {
            foreach (var os in GetConfigOption(computeResRef).GuestOSDescriptor)
            {
                if (os.FullName != guestOsFullName)
                    continue;
                return os.Id;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns null when the default devices contain no VirtualIDEController. Otherwise it
        /// returns the device key of the first one found.
        /// </summary>
        public int? GetIdeControllerKey(MoRef computeResRef)
        {
            int? key = null;
            VirtualDevice defaultIdeController = GetIdeController(computeResRef);
            if (defaultIdeController != null)
            {
                key = defaultIdeController.Key;
            }

            return key;
        }

        private VirtualDevice GetIdeController(MoRef computeResRef)
        {
            foreach (VirtualDevice defaultDevice in GetDefaultDevices(computeResRef))
            {
                // Compares the exact runtime type name, so a subclass of the IDE controller type
                // would not match.
                if (defaultDevice.GetType().Name.Equals("VirtualIDEController"))
                {
                    return defaultDevice;
                }
            }
            return null;
        }

        private IEnumerable<VirtualDevice> GetDefaultDevices(MoRef computeResRef)
        {
            return GetConfigOption(computeResRef).DefaultDevice.ToList();
        }

        /// <summary>
        /// Gives an empty list at the first null among the config option, its hardware options or
        /// its device options. Otherwise it collects backing types from every VirtualCdrom option.
        /// </summary>
        public IList<string> GetCdromBackingOptions(MoRef computeResRef)
        {
            var options = new List<string>();

            var configOption = GetConfigOption(computeResRef);

            if (configOption == null)
            {
                return options;
            }

            VirtualHardwareOption hardwareOptions = configOption.HardwareOptions;
            if (hardwareOptions == null)
            {
                return options;
            }

            VirtualDeviceOption[] deviceOptions = hardwareOptions.VirtualDeviceOption;
            if (deviceOptions == null)
            {
                return options;
            }

            foreach (var option in deviceOptions)
            {
                if (option.Type != "VirtualCdrom") continue;

                foreach (var backing in option.BackingOption)
                {
                    // Removes duplicates while keeping the order in which each backing type first
                    // appears.
                    if (!options.Contains(backing.Type))
                    {
                        options.Add(backing.Type);
                    }
                }
            }

            return options;
        }

        public void GetGuestOs(MoRef computeResRef, ICollectionPublisher<IVsphereGuestOs> publisher)
        {
            foreach (var guestOs in GetConfigOption(computeResRef).GuestOSDescriptor)
            {
                publisher.AddItem(new VsphereGuestOs(guestOs));
            }
        }

        /// <summary>
        /// Publishes nothing when guestOsId matches no descriptor. Each ethernet card option is
        /// published only when its Type is in the guest's supported list, and it is flagged as
        /// recommended when the Type equals RecommendedEthernetCard.
        /// </summary>
        public void GetNics(MoRef computeResRef, string guestOsId, ICollectionPublisher<IVsphereNicOption> publisher)
        {
            var configOptions = GetConfigOption(computeResRef);

            var guestOs = configOptions.GuestOSDescriptor.FirstOrDefault(os => os.Id == guestOsId);

            if (guestOs == null)
                return;

            var supportedCardList = guestOs.SupportedEthernetCard.ToList();
            var recommendCard = guestOs.RecommendedEthernetCard;

            foreach (var option in configOptions.HardwareOptions.VirtualDeviceOption)
            {
                if (!(option is VirtualEthernetCardOption))
                    continue;

                var ethernetOption = (VirtualEthernetCardOption)option;

                if (!supportedCardList.Contains(ethernetOption.Type))
                    continue;

                var isRecommendedEthernetCard = ethernetOption.Type == recommendCard;

                publisher.AddItem(new VsphereNicOption(ethernetOption, isRecommendedEthernetCard));
            }
        }

        public IVsphereComputeResource GetComputeResource(MoRef computeResRef)
        {
            return new VsphereComputeResource(GetComputeResource(computeResRef, VsphereComputeResource.Properties));
        }

        /// <summary>
        /// All compute resources are fetched first, including clusters, because
        /// ClusterComputeResource derives from ComputeResource. When excludeCluster is set, those
        /// with IsCluster are removed afterwards on the client.
        /// </summary>
        public IList<IVsphereComputeResource> GetComputeResources(NameValueCollection filters, bool excludeCluster = false)
        {
            var computeResources = GetComputeResources(filters, typeof(ComputeResource));
            if (!excludeCluster)
            {
                return computeResources;
            }

            return computeResources.Where(cr => !cr.IsCluster).ToList();
        }

        public IList<IVsphereComputeResource> GetClusterComputeResources(NameValueCollection filters)
        {
            return GetComputeResources(filters, typeof(ClusterComputeResource));
        }

        /// <summary>
        /// Wraps both VimException and any other exception in a VsphereServiceException whose
        /// message names the reference. Callers therefore see only that exception type from this
        /// lookup.
        /// </summary>
        private ComputeResource GetComputeResource(MoRef computeResRef, string[] properties)
        {
            string methodSummary = string.Format(CultureInfo.InvariantCulture, "GetComputeResource error for {0}", computeResRef);
            try
            {
                return (ComputeResource)VimClient.GetView(computeResRef, properties);
            }
            catch (VimException vEx)
            {
                throw ErrorUtility.VsphereServiceException(methodSummary, vEx);
            }
            catch (Exception ex)
            {
                throw ErrorUtility.VsphereServiceException(methodSummary, ex);
            }
        }

        private IList<IVsphereComputeResource> GetComputeResources(NameValueCollection filters, Type viewType)
        {
            var computeResources = new List<IVsphereComputeResource>();

            // A null result from FindEntityViews is treated as no matches and gives an empty list.
            var entities = VimClient.FindEntityViews(viewType, null, filters, VsphereComputeResource.Properties);

            if (entities == null) return computeResources;

            foreach (EntityViewBase entityViewBase in entities)
            {
                var computeResource = (ComputeResource)entityViewBase;
                computeResources.Add(new VsphereComputeResource(computeResource));
            }

            return computeResources;
        }

        public void GetComputeResources(NameValueCollection filters, ICollectionPublisher<IVsphereComputeResource> publisher)
        {
            GetComputeResources(filters, publisher, typeof(ComputeResource));
        }

        public void GetClusterComputeResources(NameValueCollection filters, ICollectionPublisher<IVsphereComputeResource> publisher)
        {
            GetComputeResources(filters, publisher, typeof(ClusterComputeResource));
        }

        private void GetComputeResources(NameValueCollection filters, ICollectionPublisher<IVsphereComputeResource> publisher, Type viewType)
        {
            var entities = VimClient.FindEntityViews(viewType, null, filters, VsphereComputeResource.Properties);

            if (entities == null) return;

            foreach (var entityViewBase in entities)
            {
                var computeResource = (ComputeResource)entityViewBase;
                publisher.AddItem(new VsphereComputeResource(computeResource));
            }
        }

        /// <summary>
        /// A resource is kept when some folder whose Type contains "ComputeResource" belongs to
        /// this datacenter, by comparing the string form of datacenterRef, and is that resource's
        /// direct parent. Both lists are loaded unfiltered, and every resource is then compared
        /// with every folder.
        /// </summary>
        public IList<IVsphereComputeResource> GetComputeResources(MoRef datacenterRef, bool excludeCluster = false)
        {
            IList<IVsphereComputeResource> crs = GetComputeResources((NameValueCollection)null, excludeCluster);
            IList<IVsphereFolder> folders = VsphereSvc.Folder.GetFolders((NameValueCollection)null);
            List<IVsphereComputeResource> ret = new List<IVsphereComputeResource>();
            foreach (IVsphereComputeResource cr in crs)
            {
                foreach (IVsphereFolder folder in folders)
                {
                    if (folder.Type.Contains("ComputeResource") && folder.DatacenterMor == datacenterRef.ToString() && cr.ParentMor == folder.Mor)
                    {
                        ret.Add(cr);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Works like the datacenter overload above, but it starts from cluster compute resources
        /// only.
        /// </summary>
        public IList<IVsphereComputeResource> GetClusterComputeResources(MoRef datacenterRef)
        {
            IList<IVsphereComputeResource> crs = GetClusterComputeResources((NameValueCollection)null);
            IList<IVsphereFolder> folders = VsphereSvc.Folder.GetFolders((NameValueCollection)null);
            List<IVsphereComputeResource> ret = new List<IVsphereComputeResource>();
            foreach (IVsphereComputeResource cr in crs)
            {
                foreach (IVsphereFolder folder in folders)
                {
                    if (folder.Type.Contains("ComputeResource") && folder.DatacenterMor == datacenterRef.ToString() && cr.ParentMor == folder.Mor)
                    {
                        ret.Add(cr);
                    }
                }
            }
            return ret;
        }
        public ConfigTarget GetConfigTarget(MoRef computeResRef)
        {
            // The environment browser is resolved before the cache is consulted, so that step runs
            // on every call, while QueryConfigTarget runs only inside the delegate handed to
            // VsphereCache.
            var envBrowser = GetEnvBrowser(computeResRef);

            // VsphereCache receives the resource reference and the server URL alongside the query
            // delegate.
            var configTarget = VsphereCache.Instance.GetObj<ConfigTarget>(computeResRef, VsphereSvc.Config.ServerUrl, () => envBrowser.QueryConfigTarget(null));

            if (configTarget == null)
                throw new VsphereServiceException(string.Format(CultureInfo.InvariantCulture, "No config target found for {0}", computeResRef));

            return configTarget;
        }

        private VirtualMachineConfigOption GetConfigOption(MoRef computeResRef)
        {
            var envBrowser = GetEnvBrowser(computeResRef);

            // The query runs with null arguments and is handed to VsphereCache together with the
            // reference and the server URL. Every option-based method in this class goes through
            // this call.
            var configOption = VsphereCache.Instance.GetObj<VirtualMachineConfigOption>(computeResRef, VsphereSvc.Config.ServerUrl, () => envBrowser.QueryConfigOption(null, null));

            // A null option raises an exception here, so callers never receive null from this
            // method.
            if (configOption == null)
                throw new VsphereServiceException(string.Format(CultureInfo.InvariantCulture, "No config options found for {0}", computeResRef));

            return configOption;
        }

        private EnvironmentBrowser GetEnvBrowser(MoRef computeResRef)
        {
            // Only the EnvironmentBrowser property is requested, which keeps the compute-resource
            // fetch small.
            var computeRes = GetComputeResource(computeResRef, Properties("EnvironmentBrowser"));

            if (computeRes.EnvironmentBrowser == null)
                throw new VsphereServiceException(string.Format(CultureInfo.InvariantCulture, "No environment browser found for {0}", computeResRef));

            //Retrieve the properties required for the environmen browser
            var envBrowser = (EnvironmentBrowser)VimClient.GetView(computeRes.EnvironmentBrowser, Properties("DatastoreBrowser"));

            if (envBrowser == null)
                throw new VsphereServiceException(string.Format(CultureInfo.InvariantCulture, "No environment browser found for {0}", computeResRef));

            return envBrowser;
        }
    }
}
