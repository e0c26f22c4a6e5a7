/*
 * Routes design and finalize requests for named vSphere activities to a matching designer or
 * finalizer object. Each public entry point builds a service config from the context's properties
 * and opens a VsphereService that lasts only for that call. It wraps the service in a new provider
 * that gets a cache shared per config Id, then dispatches on the activity name. The cache
 * dictionary belongs to the gateway instance and is guarded by a lock, so repeated calls on one
 * gateway reuse one cache per Id while each service is disposed after its call. Unknown activity
 * names raise a DiscoveryException.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Common;
using VsphereProviderLibrary = Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class DiscoveryGateway : IDiscoveryGateway
    {
        /// <summary>
        /// The service is disposed when the using block ends, so the designer must finish all work
        /// through the provider inside DesignActivity; nothing built on the provider should be kept
        /// for later calls.
        /// </summary>
        public void DesignActivity(IDesignContext context)
        {
            var serviceConfig = VsphereConfigHelper.CreateServiceConfig(context.Properties);

            using (var service = new VsphereService(serviceConfig, false))
            {
                var vsphereProvider = CreateVsphereProvider(service);
                var activityDesigner = CreateActivityDesigner(context, vsphereProvider);
                activityDesigner.DesignActivity();
            }
        }

        /// <summary>
        /// Mirrors DesignActivity but picks a finalizer. Both paths draw from the same cache
        /// dictionary, so cached data from a design call can be seen by a finalize call on the same
        /// gateway when the config Ids match.
        /// </summary>
        public void FinalizeActivity(IFinalizeContext context)
        {
            var serviceConfig = VsphereConfigHelper.CreateServiceConfig(context.Properties);

            using (var service = new VsphereService(serviceConfig, false))
            {
                var vsphereProvider = CreateVsphereProvider(service);
                var activityFinalizer = CreateActivityFinalizer(context, vsphereProvider);
                activityFinalizer.FinalizeActivity();
            }
        }

        /// <summary>
        /// A fresh provider is built per call around the short-lived service, but its cache comes
        /// from the shared dictionary, so providers for the same config Id share cached state
        /// across calls.
        /// </summary>
        private VsphereProviderLibrary.VsphereProvider CreateVsphereProvider(IVsphereService service)
        {
            var cache = GetVsphereProviderCache(service);
            return new VsphereProviderLibrary.VsphereProvider(service, cache);
        }

        /// <summary>
        /// Lock object for _cache, since Dictionary is not safe for concurrent reads and writes.
        /// </summary>
        private readonly object _cacheAccess = new object();
        /// <summary>
        /// One cache per config Id, created on first use and never removed here, so each entry
        /// lives as long as the gateway instance.
        /// </summary>
        private readonly Dictionary<VsphereServiceConfigId, VsphereProviderLibrary.VsphereProviderCache> _cache = new Dictionary<VsphereServiceConfigId, VsphereProviderLibrary.VsphereProviderCache>();

        /// <summary>
        /// Lookup-or-create. For example, the first call with some Id adds a new cache, and a
        /// second call with an equal Id returns that same instance.
        /// </summary>
        private VsphereProviderLibrary.VsphereProviderCache GetVsphereProviderCache(IVsphereService service)
        {
            var key = service.Config.Id;

            lock (_cacheAccess)
            {
                // TryGetValue and Add run under one lock. Otherwise two first calls for the same
                // Id could both miss, and the second Add would throw on the duplicate key.
                if (_cache.TryGetValue(key, out var cache))
                    return cache;

                cache = new VsphereProviderLibrary.VsphereProviderCache();
                _cache.Add(key, cache);
                
                return cache;
            }
        }
        
        /// <summary>
        /// Returns the exception rather than throwing it, so both switch defaults can write throw
        /// with it. The message carries the unmatched name.
        /// </summary>
        private static Exception ActivityNotFoundException(string name)
        {
            return new DiscoveryException("The command " + name + " is not a recognized activity.");
        }

        /// <summary>
        /// Matching is exact and case-sensitive, because a C# string switch compares ordinally. A
        /// new activity needs a case here and one with the identical name in
        /// CreateActivityFinalizer, or the phase without it throws.
        /// </summary>
        private static VsphereActivityDesigner CreateActivityDesigner(IDesignContext context, VsphereProviderLibrary.IVsphereProvider provider)
        {
            switch (context.ActivityName)
            {
                case "Add-VsphereVmDevice":
                    return new AddVsphereVmDeviceDesigner(context, provider);
                
                case "Get-VsphereCustomAttribute":
                    return new GetVsphereCustomAttributeDesigner(context, provider);
                
                case "Get-VsphereObject":
                    return new GetVsphereObjectDesigner(context, provider);
                
                case "Get-VsphereVmDevice":
                    return new GetVsphereVmDeviceDesigner(context, provider);
                
                case "Get-VsphereVmInfo":
                    return new GetVsphereVmInfoDesigner(context, provider);
                
                case "Get-VsphereVmSnapshot":
                    return new GetVsphereVmSnapshotDesigner(context, provider);
                
                case "Move-VsphereVm":
                    return new MoveVsphereVmDesigner(context, provider);
                
                case "New-VsphereVm":
                    return new NewVsphereVmDesigner(context, provider);
                
                case "New-VsphereVmSnapshot":
                    return new NewVsphereVmSnapshotDesigner(context, provider);
                
                case "Remove-VsphereVm":
                    return new RemoveVsphereVmDesigner(context, provider);
                case "Remove-VsphereVmSnapshot":
                    return new RemoveVsphereVmSnapshotDesigner(context, provider);
                case "Restart-VsphereVm":
                    return new RestartVsphereVmDesigner(context, provider);
                case "Set-VsphereCustomAttribute":
                    return new SetVsphereCustomAttributeDesigner(context, provider);
                
                case "Set-VsphereVm":
                    return new SetVsphereVmDesigner(context, provider);
                case "Start-VsphereVm":
                    return new StartVsphereVmDesigner(context, provider);
                case "Stop-VsphereVm":
                    return new StopVsphereVmDesigner(context, provider);
                
                case "Suspend-VsphereVm":
                    return new SuspendVsphereVmDesigner(context, provider);
                    
                // Also reached when ActivityName is null, since null matches no case label.
                default:
                    throw ActivityNotFoundException(context.ActivityName);
            }
        }

        /// <summary>
        /// Takes the same 17 activity names as CreateActivityDesigner, each mapped to its finalizer
        /// type.
        /// </summary>
        private static VsphereActivityFinalizer CreateActivityFinalizer(IFinalizeContext context, VsphereProviderLibrary.IVsphereProvider provider)
        {
            switch (context.ActivityName)
            {
                case "Add-VsphereVmDevice":
                    return new AddVsphereVmDeviceFinalizer(context, provider);
                
                case "Get-VsphereCustomAttribute":
                    return new GetVsphereCustomAttributeFinalizer(context, provider);
                
                case "Get-VsphereObject":
                    return new GetVsphereObjectFinalizer(context, provider);
                
                case "Get-VsphereVmDevice":
                    return new GetVsphereVmDeviceFinalizer(context, provider);
                
                case "Get-VsphereVmInfo":
                    return new GetVsphereVmInfoFinalizer(context, provider);
                
                case "Get-VsphereVmSnapshot":
                    return new GetVsphereVmSnapshotFinalizer(context, provider);
                
                case "Move-VsphereVm":
                    return new MoveVsphereVmFinalizer(context, provider);
                
                case "New-VsphereVm":
                    return new NewVsphereVmFinalizer(context, provider);
                
                case "New-VsphereVmSnapshot":
                    return new NewVsphereVmSnapshotFinalizer(context, provider);
                
                case "Remove-VsphereVm":
                    return new RemoveVsphereVmFinalizer(context, provider);
                case "Remove-VsphereVmSnapshot":
                    return new RemoveVsphereVmSnapshotFinalizer(context, provider);
                case "Restart-VsphereVm":
                    return new RestartVsphereVmFinalizer(context, provider);
                case "Set-VsphereCustomAttribute":
                    return new SetVsphereCustomAttributeFinalizer(context, provider);
                
                case "Set-VsphereVm":
                    return new SetVsphereVmFinalizer(context, provider);
                case "Start-VsphereVm":
                    return new StartVsphereVmFinalizer(context, provider);
                case "Stop-VsphereVm":
                    return new StopVsphereVmFinalizer(context, provider);
                
                case "Suspend-VsphereVm":
                    return new SuspendVsphereVmFinalizer(context, provider);
                    
                // Unrecognized or null names fail the same way as in the designer switch.
                default:
                    throw ActivityNotFoundException(context.ActivityName);
            }
        }
    }
}
