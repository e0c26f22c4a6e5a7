/*
 * Exposes a fetched SDK Datastore as strings and nullable values. Capacity, free space, type and
 * status come from Summary, and connected hosts and virtual machines are listed as comma-separated
 * text. The constructor rejects null, and Properties names the paths read.
 */
using System;
using System.Linq;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    public class VsphereDatastore : VsphereObject, IVsphereDatastore
    {
        private readonly Datastore _datastore;

        public VsphereDatastore(Datastore datastore)
        {
            _datastore = datastore ?? throw new ArgumentNullException(nameof(datastore));
        }

        public string Mor => _datastore.MoRef?.ToString();
        public string Name => _datastore.Name;
        public string Parent => _datastore.Parent?.ToString();

        /// <summary>
        /// Host holds mount entries; only their Key references are joined and entries without a key
        /// are skipped. A missing list gives null without calling ToCsv.
        /// </summary>
        public string Hosts => _datastore.Host == null
            ? null
            : ToCsv(_datastore.Host.Where(h => h.Key != null).Select(h => h.Key));
        
        public bool? Accessible => _datastore.Summary?.Accessible;
        public long? CapacityBytes => _datastore.Summary?.Capacity;
        public long? FreeSpaceBytes => _datastore.Summary?.FreeSpace;
        public string MaintenanceMode => _datastore.Summary?.MaintenanceMode;
        public bool? MultipleHostAccess => _datastore.Summary?.MultipleHostAccess;
        /// <summary>
        /// Byte figures come straight from Summary, so each is null when Summary is null.
        /// </summary>
        public long? UncommittedBytes => _datastore.Summary?.Uncommitted;
        public string Type => _datastore.Summary?.Type;

        public string Vms => ToCsv(_datastore.Vm);

        public static string[] Properties =
        {
             "Name"
            ,"Parent" 
            ,"Host"
            ,"Summary.Accessible"
            ,"Summary.Capacity"
            ,"Summary.FreeSpace"
            ,"Summary.MaintenanceMode"
            ,"Summary.MultipleHostAccess"
            ,"Summary.Type"
            ,"Summary.Uncommitted"
            ,"Vm"
        };
    }
}
