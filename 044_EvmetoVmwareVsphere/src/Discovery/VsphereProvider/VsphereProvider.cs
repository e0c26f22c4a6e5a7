/*
 * Resolves vSphere inventory objects by name: datacenters, VM folders, templates, virtual
 * machines, compute resources and clusters, hosts, resource pools, datastores and customization
 * specs. Each public List method returns a sorted list of names, and each Get method looks up one
 * name and throws a not-found exception from ExceptionFactory when it is absent. The private Get
 * methods check the injected cache first. On a miss, the Retrieve methods call the vSphere
 * service, build a dictionary keyed by UniqueName and store it in the cache. Most keys are the
 * path of the folder that holds an object plus the object's name, with the owning datacenter's
 * root path removed, so the cached folder list underlies most lookups.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Vmware.Vsphere.Common;
using Evmeto.Vmware.Vsphere.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Vmware.Vsphere.Discovery.VsphereProvider
{
    public class VsphereProvider : VsphereProviderBase, IVsphereProvider
    {
        /// <summary>
        /// Holds every list loaded here. A null entry means not yet loaded, and nothing in this
        /// class removes an entry once it is stored, so later calls with the same keys skip the
        /// service.
        /// </summary>
        private readonly VsphereProviderCache _cache;

        public VsphereProvider(IVsphereService service, VsphereProviderCache cache)
            : base(service)
        {
            _cache = cache;
        }

        #region Custom spec
        public IEnumerable<string> ListCustomSpecs()
        {
            // Sort copies the cached sequence into a new list, so callers never receive the cached
            // collection itself.
            return Sort(GetCustomSpecs());
        }

        private IEnumerable<string> GetCustomSpecs()
        {
            // A null cache entry means the specs were never loaded. An empty result is stored and
            // reused like any other.
            return _cache.CustomSpecs ?? (_cache.CustomSpecs = Service.CustomSpecService.GetCustomSpecs());
        }

        #endregion Custom spec
        #region Datacenter

        public IList<string> ListDatacenters()
        {
            // Datacenter keys keep the full folder path plus the datacenter name, because
            // datacenters are named with no datacenter root to remove.
            return Sort(GetDatacenters().Keys.Select(key => key.ToString()));
        }

        public IVsphereDatacenter GetDatacenter(string datacenterName)
        {
            return GetDatacenter(UniqueName(datacenterName));
        }

        private IVsphereDatacenter GetDatacenter(UniqueName datacenterName)
        {
            var datacenter = GetDatacenters().GetValueOrDefault(datacenterName);
            if (datacenter != null)
            {
                return datacenter;
            }

            // A missing name raises the typed not-found error instead of returning null, so
            // callers of GetDatacenter can use the result directly.
            throw ExceptionFactory.VsphereObjectNotFound("Datacenter", (string)datacenterName);
        }

        private IDictionary<UniqueName, IVsphereDatacenter> GetDatacenters()
        {
            return _cache.Datacenters ?? (_cache.Datacenters = RetrieveDatacenters());
        }

        /// <summary>
        /// Passing a null datacenter to UniqueName below matters. A non-null one makes UniqueName
        /// call GetDatacenter, which would reenter GetDatacenters while the cache entry is still
        /// null and recurse without end.
        /// </summary>
        private IDictionary<UniqueName, IVsphereDatacenter> RetrieveDatacenters()
        {
            var datacenters = Service.Datacenter.GetDatacenters();
            var datacentersMap = new Dictionary<UniqueName, IVsphereDatacenter>();

            foreach (var datacenter in datacenters)
            {
                // GetFolders is cached after its first call, so calling it inside the loop only
                // reaches the service once.
                var folders = GetFolders();
                foreach (var folder in folders)
                {
                    // A datacenter is named after the folder whose Mor equals its ParentMor. A
                    // datacenter whose parent matches no folder is left out of the map.
                    if (folder.Mor != datacenter.ParentMor)
                    {
                        continue;
                    }

                    var name = UniqueName(null, folder.Path, datacenter.Name);
                    // Two datacenters that produce equal keys make Dictionary.Add throw
                    // ArgumentException.
                    datacentersMap.Add(name, datacenter);
                }
            }
            return datacentersMap;
        }
        #endregion Datacenter
        #region Folder

        public IList<string> ListVmFolders(string datacenterName)
        {
            // Resolving the datacenter first means an unknown name throws not-found before any
            // folder is filtered.
            var datacenter = GetDatacenter(UniqueName(datacenterName));

            // Lists only folders whose Type contains VirtualMachine and that belong to this
            // datacenter. Each is named by UniqueFolderName, which is also the name GetVmFolder
            // compares against.
            return Sort(
                GetFolders()
                    .Where(f => f.Type.Contains("VirtualMachine"))
                    .Where(f => f.DatacenterMor == datacenter.Mor)
                    .Select(f => UniqueFolderName(UniqueName(datacenterName), f.Name, f.Path)));
        }

        public IVsphereFolder GetVmFolder(string datacenterName, string folderName)
        {
            var datacenter = GetDatacenter(UniqueName(datacenterName));

            // Single throws InvalidOperationException when no folder, or more than one folder, has
            // the given name, rather than the not-found error used by the other Get methods.
            return GetFolders()
                .Where(f => f.Type.Contains("VirtualMachine"))
                .Where(f => f.DatacenterMor == datacenter.Mor)
                .Where(f => folderName == UniqueFolderName(UniqueName(datacenterName), f.Name, f.Path))
                .Single();
        }

        private IEnumerable<IVsphereFolder> GetFolders()
        {
            return _cache.Folders ?? (_cache.Folders = RetrieveFolders());
        }

        private IEnumerable<IVsphereFolder> RetrieveFolders()
        {
            return Service.Folder.GetFolders();
        }

        #endregion Folder
        #region VirtualMachine/Template

        public IList<string> ListTemplates(string datacenterName)
        {
            return Sort(
                GetTemplates(UniqueName(datacenterName))
                    .Keys
                    .Select(key => key.ToString()));
        }

        public IVsphereVm GetTemplate(string datacenterName, string templateName)
        {
            var template = GetTemplates(UniqueName(datacenterName)).GetValueOrDefault(UniqueName(templateName));
            if (template != null)
            {
                return template;
            }

            throw ExceptionFactory.VsphereObjectNotFound("Template", templateName);
        }

        private IDictionary<UniqueName, IVsphereVm> GetTemplates(UniqueName datacenterName)
        {
            // Templates are cached per datacenter. A null result means this datacenter is not
            // loaded yet, and the newly built map is stored before it is returned.
            var result = _cache.GetTemplates(datacenterName);

            if (result != null)
            {
                return result;
            }

            result = RetrieveTemplates(datacenterName);
            _cache.AddTemplates(datacenterName, result);
            return result;
        }

        private IDictionary<UniqueName, IVsphereVm> RetrieveTemplates(UniqueName datacenterName)
        {
            // GetDatacenter throws for an unknown datacenter before the service is asked for its
            // templates.
            var datacenterRef = MoRef.DatacenterRef(GetDatacenter(datacenterName).Mor);
            var vms = Service.Vm.GetTemplates(datacenterRef);
            return BuildVmMap(datacenterName, vms);
        }

        /// <summary>
        /// Used for both templates and non-templates. Each VM is keyed by the path of the folder
        /// whose Mor equals its ParentMor, plus its name, with the datacenter root removed by
        /// UniqueName. Example: VM web01 in folder /Datacenters/DC1/vm/Linux, with root
        /// /Datacenters/DC1, gets /vm/Linux/web01. VMs whose parent matches no known folder are
        /// skipped, and equal keys make Dictionary.Add throw ArgumentException.
        /// </summary>
        private IDictionary<UniqueName, IVsphereVm> BuildVmMap(UniqueName datacenter, IEnumerable<IVsphereVm> vms)
        {
            var vmMap = new Dictionary<UniqueName, IVsphereVm>();

            foreach (var vm in vms)
            {
                foreach (var folder in GetFolders())
                {
                    if (folder.Mor != vm.ParentMor)
                    {
                        continue;
                    }

                    var name = UniqueName(datacenter, folder.Path, vm.Name);
                    vmMap.Add(name, vm);
                }
            }
            return vmMap;
        }

        #endregion VirtualMachine/Template
        #region VirtualMachine

        public IList<string> ListNonTemplates(string datacenterName)
        {
            return Sort(
                GetNonTemplates(UniqueName(datacenterName))
                    .Keys
                    .Select(key => key.ToString()));
        }

        public IList<IVsphereCustomFieldDef> GetAttributeDef(string attributeType)
        {
            // Custom field definitions are fetched from the service on every call and filtered by
            // the managed object type that attributeType maps to. Nothing here is cached.
            var objType = vSphereObject.CustomField.ObjectType(attributeType);
            return Service.CustomFieldsService.GetCustomFieldDef()
                .Where(f => f.ManagedObjectType == objType).ToList();
        }

        public IVsphereVm GetNonTemplate(string datacenterName, string vmName)
        {
            var nonTemplate = GetNonTemplates(UniqueName(datacenterName)).GetValueOrDefault(UniqueName(vmName));
            if (nonTemplate != null)
            {
                return nonTemplate;
            }

            throw ExceptionFactory.VsphereObjectNotFound("VM", vmName);
        }

        private IDictionary<UniqueName, IVsphereVm> GetNonTemplates(UniqueName datacenterName)
        {
            // Follows the same per-datacenter pattern as GetTemplates, using separate cache
            // methods so template and VM maps are stored apart.
            var result = _cache.GetNonTemplates(datacenterName);
            if (result != null)
            {
                return result;
            }

            result = RetrieveNonTemplates(datacenterName);
            _cache.AddNonTemplates(datacenterName, result);
            return result;
        }

        private IDictionary<UniqueName, IVsphereVm> RetrieveNonTemplates(UniqueName datacenterName)
        {
            var datacenterRef = MoRef.DatacenterRef(GetDatacenter(datacenterName).Mor);
            var vms = Service.Vm.GetNonTemplates(datacenterRef);
            return BuildVmMap(datacenterName, vms);
        }

        #endregion VirtualMachine
        #region ComputeResource

        public IList<string> ListClusters(string datacenterName)
        {
            // A compute resource counts as a cluster when its Mor is a cluster compute resource
            // reference. The others are the standalone resources that GetNonClusters returns.
            return Sort(from cr in GetComputeResources(UniqueName(datacenterName))
                    where MoRef.IsClusterComputeResRef(cr.Value.Mor)
                    select cr.Key.ToString());
        }

        public IList<string> ListComputeResources(string datacenterName)
        {
            return Sort(
                GetComputeResources(UniqueName(datacenterName))
                    .Keys
                    .Select(key => key.ToString())
            );
        }

        private IDictionary<UniqueName, IVsphereComputeResource> GetComputeResources(UniqueName datacenterName)
        {
            var result = _cache.GetComputeResources(datacenterName);

            if (result != null)
            {
                return result;
            }

            result = RetrieveComputeResources(datacenterName);
            _cache.AddComputeResources(datacenterName, result);
            return result;
        }

        private IDictionary<UniqueName, IVsphereComputeResource> RetrieveComputeResources(UniqueName datacenterName)
        {
            var datacenterRef = MoRef.DatacenterRef(GetDatacenter(datacenterName).Mor);
            var computeResources = Service.ComputeResource.GetComputeResources(datacenterRef, false);
            var computeResourceMap = new Dictionary<UniqueName, IVsphereComputeResource>();
            foreach (var computeResource in computeResources)
            {
                foreach (var folder in GetFolders())
                {
                    if (folder.Mor != computeResource.ParentMor)
                    {
                        continue;
                    }

                    // Like VMs, compute resources are keyed by their parent folder's path plus
                    // their name, relative to the datacenter root. These keys are the cluster and
                    // compute resource names that the host, resource pool and datastore lookups
                    // take.
                    var name = UniqueName(datacenterName, folder.Path, computeResource.Name);
                    computeResourceMap.Add(name, computeResource);
                }
            }
            return computeResourceMap;
        }

        #endregion Compute resource
        #region HostSystem

        /// <summary>
        /// With clusterName left null, only hosts under standalone compute resources are listed.
        /// </summary>
        public IList<string> ListHosts(string datacenterName, string clusterName = null)
        {
            return Sort(
                GetHosts(UniqueName(datacenterName), UniqueName(clusterName))
                    .Keys
                    .Select(key => key.ToString()));
        }

        public IVsphereHost GetHost(string datacenterName, string clusterName, string hostName)
        {
            var host = GetHosts(UniqueName(datacenterName), UniqueName(clusterName)).GetValueOrDefault(UniqueName(hostName));
            if (host != null)
            {
                return host;
            }

            throw ExceptionFactory.VsphereObjectNotFound("Host", hostName);
        }

        private IDictionary<UniqueName, IVsphereHost> GetHosts(UniqueName datacenterName, UniqueName clusterName)
        {
            // Host maps are cached per datacenter and cluster pair, so the standalone set and each
            // cluster's set are loaded and kept separately.
            var result = _cache.GetHosts(datacenterName, clusterName);
            if (result != null)
            {
                return result;
            }

            result = RetrieveHosts(datacenterName, clusterName);
            _cache.AddHosts(datacenterName, clusterName, result);
            return result;
        }

        private IDictionary<UniqueName, IVsphereHost> RetrieveHosts(UniqueName datacenterName, UniqueName clusterName)
        {
            IList<IVsphereHost> hosts;
            IList<IVsphereComputeResource> hostParent = new List<IVsphereComputeResource>();

            if (clusterName.IsNullOrEmpty())
            {
                // we want all hosts in no-cluster compute resource
                var parents = GetNonClusters(datacenterName).Values;
                // Hosts for all standalone compute resources are fetched in one service call.
                // hostParent keeps the same resources so BuildHostMap can find each host's folder.
                var parentRefs = parents.Select(cr => MoRef.ComputeResRef(cr.Mor)).ToList();
                hosts = Service.Host.GetHosts(parentRefs);
                hostParent.AddRange(parents);
            }
            else
            {
                // we just want host for this cluster
                var cluster = GetComputeResource(datacenterName, clusterName);
                // By this point GetComputeResource has already thrown not-found for an unknown
                // cluster name, before any host service call.
                var clusterRef = MoRef.ClusterComputeResRef(cluster.Mor);
                hosts = Service.Host.GetHosts(clusterRef);
                hostParent.Add(cluster);
            }
            return BuildHostMap(datacenterName, hosts, hostParent);
        }

        /// <summary>
        /// A host is keyed by the folder that holds its parent compute resource, not by a folder of
        /// its own. Example: host esx01 under a compute resource in folder /Datacenters/DC1/host,
        /// with root /Datacenters/DC1, gets /host/esx01. Hosts whose ParentMor matches none of the
        /// given parents are left out, and equal keys make Dictionary.Add throw.
        /// </summary>
        private IDictionary<UniqueName, IVsphereHost> BuildHostMap(UniqueName datacenterName, IEnumerable<IVsphereHost> hosts, IList<IVsphereComputeResource> hostParents)
        {
            var hostMap = new Dictionary<UniqueName, IVsphereHost>();
            foreach (var host in hosts)
            {
                foreach (var hostParent in hostParents)
                {
                    if (host.ParentMor != hostParent.Mor)
                    {
                        continue;
                    }

                    foreach (var folder in GetFolders())
                    {
                        if (folder.Mor != hostParent.ParentMor)
                        {
                            continue;
                        }

                        var name = UniqueName(datacenterName, folder.Path, host.Name);
                        hostMap.Add(name, host);
                    }
                }
            }
            return hostMap;
        }

        #endregion HostSystem
        #region Resource pool

        private IVsphereComputeResource GetResPoolOwner(string resPoolId)
        {
            var resPool = Service.ResPool.GetResPool(MoRef.ResPoolRef(resPoolId));
            return Service.ComputeResource.GetComputeResource(MoRef.ComputeResRef(resPool.OwnerMor));
        }

        public IList<string> ListResPoolsForCluster(string datacenterName, string clusterName)
        {
            return Sort(
                GetResPoolsForComputeRes(UniqueName(datacenterName), UniqueName(clusterName))
                    .Keys
                    .Select(key => key.ToString()));
        }

        public IList<string> ListResPoolsForHost(string datacenterName, string hostName)
        {
            string computeResName;
            // GetComputeResForHost looks the host up with no cluster, so only hosts under
            // standalone compute resources are found. The out value is that resource's key string.
            GetComputeResForHost(UniqueName(datacenterName), hostName, out computeResName);

            return Sort(
                GetResPoolsForComputeRes(UniqueName(datacenterName), UniqueName(computeResName))
                    .Keys
                    .Select(key => key.ToString()));
        }

        public IVsphereResPool GetResPool(string datacenterName, string clusterName, string hostName, string resPoolName)
        {
            // A cluster name is used when given. Otherwise the compute resource is found from the
            // host, and an unknown host throws the host not-found error from GetHost before this
            // check.
            var computeRes = GetComputeResName(UniqueName(datacenterName), clusterName, hostName);
            if (computeRes.IsNullOrEmpty())
            {
                // An empty compute resource name is reported as a missing resource pool.
                throw ExceptionFactory.VsphereObjectNotFound("Resource Pool", resPoolName);
            }

            var result = GetResPoolsForComputeRes(UniqueName(datacenterName), UniqueName(computeRes)).GetValueOrDefault(UniqueName(resPoolName));
            if (result != null)
            {
                return result;
            }

            throw ExceptionFactory.VsphereObjectNotFound("Resource Pool", resPoolName);
        }

        private IDictionary<UniqueName, IVsphereResPool> GetResPoolsForComputeRes(UniqueName datacenterName, UniqueName computeResName)
        {
            // Cached per datacenter and compute resource name. Clusters and standalone resources
            // share one compute resource map, so either kind of name works here.
            var result = _cache.GetComputeResResPools(datacenterName, computeResName);
            if (result != null)
            {
                return result;
            }

            result = RetrieveResPools(datacenterName, computeResName);

            _cache.AddComputeResResPools(datacenterName, computeResName, result);
            return result;
        }

        private IDictionary<UniqueName, IVsphereResPool> RetrieveResPools(UniqueName datacenterName, UniqueName computeResName)
        {
            // GetComputeResource throws not-found for an unknown name. Its Mor string is parsed
            // with MoRef.FromStr rather than wrapped as a specific reference kind.
            var computeResRef = MoRef.FromStr(GetComputeResource(datacenterName, computeResName).Mor);
            return RetrieveResPools(computeResRef);
        }

        private IVsphereComputeResource GetComputeResource(UniqueName datacenterName, UniqueName computeRes)
        {
            // Reads and fills the same cache entry as GetComputeResources, so a datacenter's
            // compute resource map is retrieved at most once across both methods.
            var computeResMap = _cache.GetComputeResources(datacenterName);
            if (computeResMap == null)
            {
                computeResMap = RetrieveComputeResources(datacenterName);
                _cache.AddComputeResources(datacenterName, computeResMap);
            }

            var computeResource = computeResMap.GetValueOrDefault(computeRes);
            if (computeResource != null)
            {
                return computeResource;
            }

            throw ExceptionFactory.VsphereObjectNotFound("ComputeResource", (string)computeRes);
        }

        private IDictionary<UniqueName, IVsphereResPool> RetrieveResPools(MoRef computeResRef)
        {
            var resPools = Service.ResPool.GetResPools(computeResRef);
            var resPoolMap = new Dictionary<UniqueName, IVsphereResPool>();

            foreach (var resPool in resPools)
            {
                // A pool's path is the chain of its ancestor pool names from BuildParentPath, with
                // no folders and no datacenter root to remove. Equal keys make Dictionary.Add
                // throw ArgumentException.
                var rootPath = BuildParentPath(resPool, resPools);
                var name = UniqueName(null, rootPath, resPool.Name);

                resPoolMap.Add(name, resPool);
            }
            return resPoolMap;
        }

        #endregion Resource pool
        #region Utility

        private IVsphereComputeResource GetComputeResForHost(UniqueName datacenterName, string hostName, out string computeResName)
        {
            // The datacenter key is converted back to a string for the public GetHost. The null
            // cluster limits the search to hosts under standalone compute resources, so a host
            // inside a cluster throws not-found.
            var host = GetHost((string)datacenterName, null, hostName);
            // Any host GetHost returns was mapped from a standalone parent with a matching Mor, so
            // a pair is found here. FirstOrDefault would otherwise yield a default pair with a
            // null Key and Value.
            var parentComputeResKeyval = GetNonClusters(datacenterName).FirstOrDefault(cr => cr.Value.Mor == host.ParentMor);

            var computeRes = parentComputeResKeyval.Value;
            computeResName = (string)parentComputeResKeyval.Key;
            return computeRes;
        }

        private IDictionary<UniqueName, IVsphereComputeResource> GetNonClusters(UniqueName datacenterName)
        {
            // Builds a new dictionary from the cached compute resources on every call. The
            // filtered result is not cached itself.
            return GetComputeResources(datacenterName)
                .Where(cr => !MoRef.IsClusterComputeResRef(cr.Value.Mor))
                .ToDictionary(cr => cr.Key, cr => cr.Value);
        }

        public IList<string> ListDatastoresForCluster(string datacenterName, string clusterName)
        {
            // clusterName is looked up as a compute resource key, so a standalone name from
            // ListComputeResources also works.
            return Sort(
                GetDatastoresForComputeRes(UniqueName(datacenterName), UniqueName(clusterName))
                    .Keys
                    .Select(key => key.ToString()));
        }

        public IList<string> ListDatastoresForHost(string datacenterName, string hostName)
        {
            string computeResName;
            GetComputeResForHost(UniqueName(datacenterName), hostName, out computeResName);

            return Sort(
                GetDatastoresForComputeRes(UniqueName(datacenterName), UniqueName(computeResName))
                    .Keys
                    .Select(key => key.ToString()));
        }

        public IVsphereDatastore GetDatastore(string datacenterName, string clusterName, string hostName, string datastoreName)
        {
            // Uses the same choice as GetResPool: the cluster name first, otherwise the host's
            // standalone compute resource.
            var computeRes = GetComputeResName(UniqueName(datacenterName), clusterName, hostName);
            if (computeRes.IsNullOrEmpty())
            {
                throw ExceptionFactory.VsphereObjectNotFound("Datastore", datastoreName);
            }

            var result = GetDatastoresForComputeRes(UniqueName(datacenterName), UniqueName(computeRes)).GetValueOrDefault(UniqueName(datastoreName));
            if (result != null)
            {
                return result;
            }

            throw ExceptionFactory.VsphereObjectNotFound("Datastore", datastoreName);
        }

        private IDictionary<UniqueName, IVsphereDatastore> GetDatastoresForComputeRes(UniqueName datacenterName, UniqueName computeResName)
        {
            // Cached per datacenter and compute resource. The empty map for a resource with no
            // datastores is cached too and is not retrieved again.
            var result = _cache.GetComputeResDatastores(datacenterName, computeResName);
            if (result != null)
            {
                return result;
            }

            result = RetrieveDatastores(datacenterName, computeResName);

            _cache.AddComputeResDatastores(datacenterName, computeResName, result);
            return result;
        }

        private IDictionary<UniqueName, IVsphereDatastore> RetrieveDatastores(UniqueName datacenterName, UniqueName computeResName)
        {
            var computeRes = GetComputeResource(datacenterName, computeResName);
            return RetrieveDatastores(datacenterName, computeRes);
        }

        private IDictionary<UniqueName, IVsphereDatastore> RetrieveDatastores(UniqueName datacenterName, IVsphereComputeResource computeRes)
        {
            // Datastores holds the compute resource's datastore references as one comma-separated
            // string. When there are none, an empty map is returned without a service call.
            if (computeRes.Datastores.IsNullOrEmpty())
            {
                return new Dictionary<UniqueName, IVsphereDatastore>();
            }

            // Each comma-separated piece is parsed by MoRef.FromStr as it is, with no trimming,
            // and all datastores are fetched in one call.
            var datastoreRefs = computeRes.Datastores.Split(',').Select(MoRef.FromStr).ToList();
            var datastores = Service.Datastore.GetDatastores(datastoreRefs);
            var datastoreMap = new Dictionary<UniqueName, IVsphereDatastore>();
            foreach (var datastore in datastores)
            {
                foreach (var folder in GetFolders())
                {
                    // Datastores are keyed by the folder matching their Parent, as VMs are, with
                    // the datacenter root removed. Datastores in no known folder are left out.
                    if (folder.Mor != datastore.Parent)
                    {
                        continue;
                    }
                    var name = UniqueName(datacenterName, folder.Path, datastore.Name);

                    datastoreMap.Add(name, datastore);
                }
            }
            return datastoreMap;
        }

        private string GetComputeResName(UniqueName datacenterName, string clusterName, string hostName)
        {
            // Returns clusterName unchanged when it has text. Otherwise GetComputeResForHost
            // overwrites computeRes through the out parameter with the host's standalone compute
            // resource key.
            var computeRes = clusterName;

            if (computeRes.IsNullOrEmpty())
            {
                GetComputeResForHost(datacenterName, hostName, out computeRes);
            }
            return computeRes;
        }

        private static IList<string> Sort(IEnumerable<string> list)
        {
            // Copying first enumerates the input once and leaves it unchanged. InvariantCulture
            // gives the same order whatever the current culture is.
            var newList = new List<string>(list);
            newList.Sort(StringComparer.InvariantCulture);
            return newList;
        }

        /// <summary>
        /// Builds the path-based key: folderPath plus /objectName when the name is non-empty, then,
        /// for a given datacenter, its root path (parent folder path plus /name) removed. Example:
        /// folder /Datacenters/DC1/vm, object web01, datacenter DC1 in folder /Datacenters gives
        /// root /Datacenters/DC1 and result /vm/web01. With a null datacenter the full path is
        /// kept.
        /// </summary>
        public UniqueName UniqueName(UniqueName datacenterName, string folderPath, string objectName)
        {
            var uniquePath = folderPath;
            if (!objectName.IsNullOrEmpty())
            {
                uniquePath = uniquePath + "/" + objectName;
            }

            if (datacenterName != null)
            {
                var datacenter = GetDatacenter(datacenterName);
                // GetDatacenter throws not-found for an unknown datacenter. Single then throws if
                // the datacenter's parent matches no folder, or more than one.
                var rootPath = GetFolders().Single(f => f.Mor == datacenter.ParentMor).Path + "/" + datacenter.Name;

                // Replace removes the root wherever it appears in the path, not only at the start.
                uniquePath = uniquePath.Replace(rootPath, string.Empty);
            }

            return new UniqueName(objectName, uniquePath);
        }

        /// <summary>
        /// Wraps a name and an already built path, with no folder or datacenter lookups, unlike the
        /// instance overload.
        /// </summary>
        public static UniqueName UniqueName(string objectName, string objectPath)
        {
            return new UniqueName(objectName, objectPath);
        }

        /// <summary>
        /// Wraps a single name string as callers pass it, for matching against map keys.
        /// </summary>
        public static UniqueName UniqueName(string uniqueName)
        {
            return new UniqueName(uniqueName);
        }

        /// <summary>
        /// Names a folder the way VMs are named: the parent path is cut from the folder's own path
        /// and passed back to UniqueName with the folder name. Example: path
        /// /Datacenters/DC1/vm/Linux with name Linux gives parent /Datacenters/DC1/vm and, after
        /// root /Datacenters/DC1 is removed, /vm/Linux.
        /// </summary>
        public string UniqueFolderName(UniqueName datacenter, string folderName, string folderPath)
        {
            // Finds the last "/name" occurrence, which is the folder's own segment at the end of
            // its path. If the name is absent, LastIndexOf returns -1 and
            // Substring throws ArgumentOutOfRangeException.
            var index = folderPath.LastIndexOf("/" + folderName, StringComparison.InvariantCulture);
            var parentPath = folderPath.Substring(0, index);
            return (string)UniqueName(datacenter, parentPath, folderName);
        }

        /// <summary>
        /// Walks up ParentMor links within the given pool list, adding /name at the front for each
        /// ancestor that is a resource pool. Example: Web under Prod under Resources, whose parent
        /// is not a pool, gives /Prod, then /Resources/Prod, and the walk stops there. A top-level
        /// pool gets an empty path, and SingleOrDefault throws if two pools share a Mor.
        /// </summary>
        private static string BuildParentPath(IVsphereResPool resPool, IList<IVsphereResPool> resPools)
        {
            var parentResPool = resPools.SingleOrDefault(rp => MoRef.IsResourcePoolRef(rp.Mor) && rp.Mor == resPool.ParentMor);
            var parents = new System.Text.StringBuilder();

            // loop through pools until we can't find the parent
            while (parentResPool != null)
            {
                parents.Insert(0, parentResPool.Name);
                parents.Insert(0, '/');
                // The loop ends at the first parent that is not a resource pool or is not in the
                // list.
                parentResPool = resPools.SingleOrDefault(rp => MoRef.IsResourcePoolRef(rp.Mor) && rp.Mor == parentResPool.ParentMor);
            }

            return parents.ToString();
        }

        #endregion Utility
    }
}
