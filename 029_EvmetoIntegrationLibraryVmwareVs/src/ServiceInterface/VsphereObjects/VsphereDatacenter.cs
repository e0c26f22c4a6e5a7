/*
 * Exposes a fetched SDK Datacenter as strings. Its own, parent and four folder references are
 * given in string form, and its datastore and network lists are joined into comma-separated text
 * by the base-class ToCsv. The constructor rejects null, and Properties names the paths these
 * members read.
 */
using System;
using VMware.Vim;
// ReSharper disable ClassNeverInstantiated.Global

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    public class VsphereDatacenter : VsphereObject, IVsphereDatacenter
    {
        private readonly Datacenter _datacenter;

        public VsphereDatacenter(Datacenter datacenter)
        {
            _datacenter = datacenter ?? throw new ArgumentNullException(nameof(datacenter));
        }

        /// <summary>
        /// Each single reference is null-checked, so a reference that is absent gives null instead
        /// of throwing.
        /// </summary>
        public string Mor => _datacenter.MoRef?.ToString();
        public string Name => _datacenter.Name;
        public string ParentMor => _datacenter.Parent?.ToString();
        public string Datastores => ToCsv(_datacenter.Datastore);
        public string Networks => ToCsv(_datacenter.Network);
        public string DatastoreFolderMor => _datacenter.DatastoreFolder?.ToString();
        public string HostFolderMor => _datacenter.HostFolder?.ToString();
        public string NetworkFolderMor => _datacenter.NetworkFolder?.ToString();
        public string VmFolderMor => _datacenter.VmFolder?.ToString();

        public static string[] Properties =
        {
            "Name",
            "Parent",
            "Datastore",
            "Network",
            "DatastoreFolder",
            "HostFolder",
            "NetworkFolder",
            "VmFolder"
        };
    }
}
