/*
 * Single entry point to the vSphere sub-services such as VMs, networks and datastores. Each one is
 * created lazily on first access. Building a sub-service reads the base class's VimClient, which
 * logs in if there is no session yet. So constructing VsphereService does not contact the server;
 * the first sub-service access does. Every sub-service shares the same client and gets this
 * instance as its parent service.
 */
using System;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
	public class VsphereService : VsphereServiceBase, IVsphereService
	{
		private readonly Lazy<DatacenterService> _datacenterService;
		private readonly Lazy<HostService> _hostService;
		private readonly Lazy<VmService> _vmService;
		private readonly Lazy<FolderService> _folderService;
		private readonly Lazy<DatastoreService> _datastoreService;
		private readonly Lazy<ResPoolService> _resPoolService;
		private readonly Lazy<ComputeResService> _computeResService;
		private readonly Lazy<NetworkService> _networkService;
		private readonly Lazy<CustomFieldsService> _customFieldsService;
		private readonly Lazy<CustomSpecService> _customSpecService;

		public VsphereService(VsphereServiceConfig config, ILogger logger, bool setTls12 = false)
			: base(config, logger, setTls12)
		{
			// Lazy<T> in its default mode builds each service at most once, even when several
			// threads access it at the same time.
			_vmService = new Lazy<VmService>(() => new VmService(VimClient, this));
			_folderService = new Lazy<FolderService>(() => new FolderService(VimClient, this));
			_datacenterService = new Lazy<DatacenterService>(() => new DatacenterService(VimClient, this));
			_hostService = new Lazy<HostService>(() => new HostService(VimClient, this));
			_datastoreService = new Lazy<DatastoreService>(() => new DatastoreService(VimClient, this));
			_resPoolService = new Lazy<ResPoolService>(() => new ResPoolService(VimClient, this));
			_computeResService = new Lazy<ComputeResService>(() => new ComputeResService(VimClient, this));
			_networkService = new Lazy<NetworkService>(() => new NetworkService(VimClient, this));
			_customFieldsService = new Lazy<CustomFieldsService>(() => new CustomFieldsService(VimClient, this));
			_customSpecService = new Lazy<CustomSpecService>(() => new CustomSpecService(VimClient, this));
		}

		/// <summary>
		/// Uses NullLogger when no logger is given.
		/// </summary>
		public VsphereService(VsphereServiceConfig config, bool setTls12 = false)
			: this(config, NullLogger.Instance, setTls12)
		{
		}

		public IDatacenterService Datacenter
		{
			get { return _datacenterService.Value; }
		}

		public IHostService Host
		{
			get { return _hostService.Value; }
		}

		public IVmService Vm
		{
			get { return _vmService.Value; }
		}

		public IFolderService Folder
		{
			get { return _folderService.Value;}
		}

		public IDatastoreService Datastore
		{
			get { return _datastoreService.Value; }
		}

		public IResPoolService ResPool
		{
			get { return _resPoolService.Value; }
		}

		public IComputeResService ComputeResource
		{
			get { return _computeResService.Value; }
		}

	    public INetworkService Network
	    {
	        get { return _networkService.Value; }
	    }

	    public ICustomFieldsService CustomFieldsService
	    {
	        get { return _customFieldsService.Value; }
	    }

	    public ICustomSpecService CustomSpecService
	    {
	        get { return _customSpecService.Value; }
	    }
	}
}
