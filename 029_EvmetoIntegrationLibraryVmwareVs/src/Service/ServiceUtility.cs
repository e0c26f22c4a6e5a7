namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
    using VMware.Vim;

    /// <summary>
    /// Provides methods to be used in vsphere services.
    /// </summary>
    public abstract class ServiceUtility : ErrorUtility
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceUtility"/> class.
        /// </summary>
        /// <param name="vimClient">Vim client.</param>
        /// <param name="vsphereSvc">Vsphere service.</param>
        protected ServiceUtility(VimClient vimClient, IVsphereService vsphereSvc)
            : base(vimClient)
        {
            // The base class keeps its own private copy of the client, so this protected one is
            // stored again for use by derived services.
            this.VimClient = vimClient;
            this.VsphereSvc = vsphereSvc;
        }

        /// <summary>
        /// Gets the compute resource service.
        /// </summary>
        protected ComputeResService ComputeResSvc
        {
            get
            {
                // Each accessor casts the interface member to its concrete service type, so it
                // throws InvalidCastException if VsphereSvc supplies another implementation.
                return (ComputeResService)this.VsphereSvc.ComputeResource;
            }
        }

        /// <summary>
        /// Gets the datacenter service.
        /// </summary>
        protected DatacenterService DatacenterSvc
        {
            get
            {
                return (DatacenterService)this.VsphereSvc.Datacenter;
            }
        }

        /// <summary>
        /// Gets the datastore service.
        /// </summary>
        protected DatastoreService DatastoreSvc
        {
            get
            {
                return (DatastoreService)this.VsphereSvc.Datastore;
            }
        }

        /// <summary>
        /// Gets the folder service.
        /// </summary>
        protected FolderService FolderSvc
        {
            get
            {
                return (FolderService)this.VsphereSvc.Folder;
            }
        }

        /// <summary>
        /// Gets the host service.
        /// </summary>
        protected HostService HostSvc
        {
            get
            {
                return (HostService)this.VsphereSvc.Host;
            }
        }

        /// <summary>
        /// Gets the network service.
        /// </summary>
        protected NetworkService NetworkService
        {
            get
            {
                return (NetworkService)this.VsphereSvc.Network;
            }
        }

        /// <summary>
        /// Gets the resource pool service.
        /// </summary>
        protected ResPoolService ResPoolSvc
        {
            get
            {
                return (ResPoolService)this.VsphereSvc.ResPool;
            }
        }

        /// <summary>
        /// Gets the VM service.
        /// </summary>
        protected VmService VmSvc
        {
            get
            {
                return (VmService)this.VsphereSvc.Vm;
            }
        }

        /// <summary>
        /// Gets the vim client.
        /// </summary>
        protected VimClient VimClient { get; private set; }

        /// <summary>
        /// Gets the vsphere service.
        /// </summary>
        protected IVsphereService VsphereSvc { get; private set; }

        /// <summary>
        /// Gets an array of properties.
        /// </summary>
        /// <param name="parameters">The property names.</param>
        /// <returns>An array of properties.</returns>
        public static string[] Properties(params string[] parameters)
        {
            // The params array is returned unchanged; with no arguments it is an empty array, not
            // null.
            return parameters;
        }

        /// <summary>
        /// Gets the specified entity of the specified reference.
        /// </summary>
        /// <param name="ref">Managed object reference.</param>
        /// <param name="views">Entity views.</param>
        /// <returns>The entity.</returns>
        public static ManagedEntity GetEntity(ManagedObjectReference @ref, IEnumerable<EntityViewBase> views)
        {
            ManagedEntity entity = FindEntity(@ref, views);
            if (entity == null)
            {
                // A reference with no matching view is treated as an error, unlike FindEntity,
                // which returns null.
                throw new VsphereServiceException(string.Format(CultureInfo.InvariantCulture, "Cannot find entity for {0}", @ref));
            }

            return entity;
        }

        /// <summary>
        /// Finds the entity of the specified reference in the given entity views.
        /// </summary>
        /// <param name="ref">Managed object reference.</param>
        /// <param name="views">Entities.</param>
        /// <returns>The entity.</returns>
        public static ManagedEntity FindEntity(ManagedObjectReference @ref, IEnumerable<EntityViewBase> views)
        {
            if (@ref == null)
            {
                throw new ArgumentNullException("ref");
            }

            if (views == null)
            {
                throw new ArgumentNullException("views");
            }

            // Every view must be a ManagedEntity, or the Cast throws; a match is by MoRef equality
            // and the first match wins.
            return views.Cast<ManagedEntity>().FirstOrDefault(entity => entity.MoRef.Equals(@ref));
        }
    }
}
