/*
 * Holds vSphere inventory that has already been fetched, so repeated lookups can reuse it instead
 * of querying the service again. Datacenters, folders and customization specification names are
 * whole-collection properties that are replaced as a unit. Templates, other VMs and compute
 * resources are stored per datacenter key. Hosts, resource pools and datastores are stored per
 * datacenter plus compute resource pair. Each store has its own lock object, so threads filling
 * different stores do not block each other, and entries are only added, never removed or replaced.
 */
using System.Collections.Generic;

using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Vmware.Vsphere.Discovery.VsphereProvider
{
    /// <summary>
    /// Class for caching items retrieved from vSphere
    /// </summary>
    public class VsphereProviderCache
    {
        /// <summary>
        /// There is one lock object per store, including each of the three whole-collection
        /// properties, so reading one property never waits on a write to another.
        /// </summary>
        private readonly object _datacentersAccess = new object();
        private readonly object _foldersAccess = new object();
        private readonly object _customSpecsAccess = new object();

        // All VMs/Templates in DC, to avoid re-querying when datastore chosen
        private readonly IDictionary<UniqueName, IDictionary<UniqueName, IVsphereVm>> _datacenterTemplates = new Dictionary<UniqueName, IDictionary<UniqueName, IVsphereVm>>();
        /// <summary>
        /// Guards _datacenterTemplates only; Dictionary is not thread-safe, so both GetTemplates
        /// and AddTemplates go through this lock.
        /// </summary>
        private readonly object _datacenterTemplatesAccess = new object();
        /// <summary>
        /// Kept apart from templates, so a datacenter can have its templates cached without its
        /// ordinary VMs, and the other way round.
        /// </summary>
        private readonly IDictionary<UniqueName, IDictionary<UniqueName, IVsphereVm>> _datacenterNonTemplates = new Dictionary<UniqueName, IDictionary<UniqueName, IVsphereVm>>();
        private readonly object _datacenterNonTemplatesAccess = new object();
        /// <summary>
        /// Compute resources per datacenter; their child hosts, pools and datastores are keyed
        /// below by the datacenter plus compute resource pair.
        /// </summary>
        private readonly IDictionary<UniqueName, IDictionary<UniqueName, IVsphereComputeResource>> _datacenterComputeRes = new Dictionary<UniqueName, IDictionary<UniqueName, IVsphereComputeResource>>();
        private readonly object _datacenterComputeResAccess = new object();

        // All child objects of compute resource
        // Hosts from Compute Cluster
        private readonly IDictionary<ComputeResUniqueName, IDictionary<UniqueName, IVsphereHost>> _computeResHosts = new Dictionary<ComputeResUniqueName, IDictionary<UniqueName, IVsphereHost>>();
        private readonly object _computeResHostsAccess = new object();

        // Resource pools from cluster or host
        private readonly IDictionary<ComputeResUniqueName, IDictionary<UniqueName, IVsphereResPool>> _computeResPools = new Dictionary<ComputeResUniqueName, IDictionary<UniqueName, IVsphereResPool>>();
        private readonly object _computeResPoolsAccess = new object();

        // Datastores from cluster or host
        private readonly IDictionary<ComputeResUniqueName, IDictionary<UniqueName, IVsphereDatastore>> _computeResDatastores = new Dictionary<ComputeResUniqueName, IDictionary<UniqueName, IVsphereDatastore>>();
        private readonly object _computeResDatastoresAccess = new object();

        /// <summary>
        /// All Datacenters coming from the service
        /// </summary>
        public IDictionary<UniqueName, IVsphereDatacenter> Datacenters
        {
            get
            {
                // The lock only makes reading or swapping the reference atomic; the collection
                // handed back is shared and is not guarded while the caller uses it.
                lock (_datacentersAccess)
                {
                    return _datacenters;
                }
            }
            set
            {
                lock (_datacentersAccess)
                {
                    // Assigning replaces the whole set in one step; whatever value is given,
                    // including null, is stored as is.
                    _datacenters = value;
                }
            }
        }

        private IDictionary<UniqueName, IVsphereDatacenter> _datacenters;

        /// <summary>
        /// All Folders coming from the service
        /// </summary>
        public IEnumerable<IVsphereFolder> Folders
        {
            get
            {
                lock (_foldersAccess)
                {
                    return _folders;
                }
            }
            set
            {
                lock (_foldersAccess)
                {
                    _folders = value;
                }
            }
        }

        private IEnumerable<IVsphereFolder> _folders;

        /// <summary>
        /// All customization specifications present in the vCenter
        /// </summary>
        public IEnumerable<string> CustomSpecs
        {
            get
            {
                lock (_customSpecsAccess)
                {
                    return _customSpecs;
                }
            }
            set
            {
                lock (_customSpecsAccess)
                {
                    _customSpecs = value;
                }
            }
        }

        private IEnumerable<string> _customSpecs;

        /// <summary>
        /// All Template VMs for given Datacenter
        /// </summary>
        public IDictionary<UniqueName, IVsphereVm> GetTemplates(UniqueName datacenter)
        {
            lock (_datacenterTemplatesAccess)
            {
                // Reading never inserts anything, so a datacenter that was never added stays a
                // miss until AddTemplates fills it.
                return _datacenterTemplates.GetValueOrDefault(datacenter);
            }
        }

        /// <summary>
        /// Adds all Template VMs for given Datacenter
        /// </summary>
        public void AddTemplates(UniqueName datacenter, IDictionary<UniqueName, IVsphereVm> templates)
        {
            lock (_datacenterTemplatesAccess)
            {
                // Dictionary.Add throws ArgumentException if this datacenter already has
                // templates, so each datacenter can be filled once; Get and Add take the lock
                // separately, so checking and then adding is not one atomic step.
                _datacenterTemplates.Add(datacenter, templates);
            }
        }

        /// <summary>
        /// All non-template VMs for given Datacenter
        /// </summary>
        public IDictionary<UniqueName, IVsphereVm> GetNonTemplates(UniqueName datacenter)
        {
            lock (_datacenterNonTemplatesAccess)
            {
                return _datacenterNonTemplates.GetValueOrDefault(datacenter);
            }
        }

        /// <summary>
        /// Adds all non-template VMs for given Datacenter
        /// </summary>
        public void AddNonTemplates(UniqueName datacenter, IDictionary<UniqueName, IVsphereVm> vms)
        {
            lock (_datacenterNonTemplatesAccess)
            {
                // Same once-per-datacenter rule as AddTemplates: a second call for the same
                // datacenter throws.
                _datacenterNonTemplates.Add(datacenter, vms);
            }
        }

        /// <summary>
        /// All compute resources for given Datacenter
        /// </summary>
        public IDictionary<UniqueName, IVsphereComputeResource> GetComputeResources(UniqueName datacenter)
        {
            lock (_datacenterComputeResAccess)
            {
                return _datacenterComputeRes.GetValueOrDefault(datacenter);
            }
        }

        /// <summary>
        /// All compute resources for given Datacenter
        /// </summary>
        public void AddComputeResources(UniqueName datacenter, IDictionary<UniqueName, IVsphereComputeResource> computeResources)
        {
            lock (_datacenterComputeResAccess)
            {
                _datacenterComputeRes.Add(datacenter, computeResources);
            }
        }

        /// <summary>
        /// All hosts for the given compute resource
        /// </summary>
        public IDictionary<UniqueName, IVsphereHost> GetHosts(UniqueName datacenter, UniqueName clusterName)
        {
            // The composite key compares by value, so a key built here matches one built in
            // AddHosts from equal names even though they are different objects.
            var key = new ComputeResUniqueName(datacenter, clusterName);

            lock (_computeResHostsAccess)
            {
                return _computeResHosts.GetValueOrDefault(key);
            }
        }

        /// <summary>
        /// All hosts for the given compute resource
        /// </summary>
        public void AddHosts(UniqueName datacenter, UniqueName cluster, IDictionary<UniqueName, IVsphereHost> hosts)
        {
            var key = new ComputeResUniqueName(datacenter, cluster);

            lock (_computeResHostsAccess)
            {
                // Throws ArgumentException if hosts for this datacenter and cluster pair are
                // already cached.
                _computeResHosts.Add(key, hosts);
            }
        }

        /// <summary>
        /// All resource pools for the given compute resource
        /// </summary>
        public IDictionary<UniqueName, IVsphereResPool> GetComputeResResPools(UniqueName datacenter, UniqueName computeRes)
        {
            // Keyed by the pair, so the same compute resource name in two datacenters gives two
            // separate entries.
            var key = new ComputeResUniqueName(datacenter, computeRes);

            lock (_computeResPoolsAccess)
            {
                return _computeResPools.GetValueOrDefault(key);
            }
        }

        /// <summary>
        /// All resource pools for the given compute resource
        /// </summary>
        public void AddComputeResResPools(UniqueName datacenter, UniqueName computeRes, IDictionary<UniqueName, IVsphereResPool> resPools)
        {
            var key = new ComputeResUniqueName(datacenter, computeRes);

            lock (_computeResPoolsAccess)
            {
                _computeResPools.Add(key, resPools);
            }
        }

        /// <summary>
        /// All datastores for the given compute resource
        /// </summary>
        public IDictionary<UniqueName, IVsphereDatastore> GetComputeResDatastores(UniqueName datacenter, UniqueName computeRes)
        {
            var key = new ComputeResUniqueName(datacenter, computeRes);

            lock (_computeResDatastoresAccess)
            {
                return _computeResDatastores.GetValueOrDefault(key);
            }
        }

        /// <summary>
        /// All datastores for the given compute resource
        /// </summary>
        public void AddComputeResDatastores(UniqueName datacenter, UniqueName computeRes, IDictionary<UniqueName, IVsphereDatastore> datastores)
        {
            // Like the other Add methods, a second call for the same datacenter and compute
            // resource pair throws.
            var key = new ComputeResUniqueName(datacenter, computeRes);

            lock (_computeResDatastoresAccess)
            {
                _computeResDatastores.Add(key, datastores);
            }
        }

        /// <summary>
        /// Composite dictionary key that pairs a datacenter with a compute resource; value equality
        /// over both parts lets separately built instances find the same entry.
        /// </summary>
        private class ComputeResUniqueName
        {
            public ComputeResUniqueName(UniqueName datacenter, UniqueName computeRes)
            {
                Datacenter = datacenter;
                ComputeRes = computeRes;
            }

            private UniqueName Datacenter { get; }
            private UniqueName ComputeRes { get; }

            private bool Equals(ComputeResUniqueName other)
            {
                // Both parts must match in position, so the pair (A, B) is not equal to (B, A).
                return Datacenter.Equals(other.Datacenter) && ComputeRes.Equals(other.ComputeRes);
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                // An exact type match is required, so an instance of a derived type never equals
                // this one.
                if (obj.GetType() != GetType()) return false;
                return Equals((ComputeResUniqueName)obj);
            }

            public override int GetHashCode()
            {
                // unchecked lets the multiplication wrap on overflow instead of throwing when the
                // project is built with overflow checking.
                unchecked
                {
                    // Multiplying the first hash by 397 before the XOR keeps the order of the
                    // parts significant: with hashes 1 and 2 the result is (1*397)^2 = 399, while
                    // swapped it is (2*397)^1 = 795. A null part counts as 0.
                    return ((Datacenter != null ? Datacenter.GetHashCode() : 0) * 397) ^ (ComputeRes != null ? ComputeRes.GetHashCode() : 0);
                }
            }
        }
    }
}
