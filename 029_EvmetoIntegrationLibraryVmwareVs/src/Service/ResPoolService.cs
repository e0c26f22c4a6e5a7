namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
    using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
    using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
    using VMware.Vim;

    /// <summary>
    /// Provides access to resource pools and virtual apps.
    /// </summary>
    public class ResPoolService : ServiceUtility, IResPoolService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResPoolService"/> class.
        /// </summary>
        /// <param name="vimClient">Vim client.</param>
        /// <param name="vsphereSvc">Vsphere service.</param>
        public ResPoolService(VimClient vimClient, IVsphereService vsphereSvc)
            : base(vimClient, vsphereSvc)
        {
        }

        /// <summary>
        /// Gets the compute resource associated with the resource pool.
        /// </summary>
        /// <param name="resPoolRef">Resource pool reference.</param>
        /// <returns>The compute resource reference.</returns>
        public MoRef GetComputeResource(MoRef resPoolRef)
        {
            // Only Name and Owner are fetched; Owner is the compute resource that the pool belongs
            // to.
            return (MoRef)this.GetResPool(resPoolRef, Properties("Name", "Owner")).Owner;
        }

        /// <summary>
        /// Gets the resource pool.
        /// </summary>
        /// <param name="resPoolRef">Resource pool reference.</param>
        /// <returns>Vsphere resource pool.</returns>
        public IVsphereResPool GetResPool(MoRef resPoolRef)
        {
            return new VsphereResPool(this.GetResPool(resPoolRef, VsphereResPool.Properties));
        }

        /// <summary>
        /// Gets a list of resource pools with properties limited by a filter.
        /// Useful for savings bandwith when faced with limited bandwidth.
        /// </summary>
        /// <param name="filters">The filters.</param>
        /// <param name="excludeVirtualApp">Indicates if virtual apps will be excluded from the resource
        /// pool list.</param>
        /// <returns>A list of resource pools.</returns>
        public IList<IVsphereResPool> GetResPools(NameValueCollection filters, bool excludeVirtualApp = false)
        {
            List<IVsphereResPool> resPools = new List<IVsphereResPool>();

            // The filters are applied on the server, but virtual apps are removed afterwards on
            // the client, as seen below.
            List<EntityViewBase> entityViews = this.VimClient.FindEntityViews(typeof(ResourcePool), null, filters, VsphereResPool.Properties);

            if (entityViews == null)
            {
                return resPools;
            }

            foreach (EntityViewBase entityView in entityViews)
            {
                ResourcePool resPool = (ResourcePool)entityView;
                resPools.Add(new VsphereResPool(resPool));
            }

            // When excludeVirtualApp is set, virtual apps are dropped from the wrapped list, and a
            // new list is returned. Otherwise the same list that was built above is returned.
            return excludeVirtualApp ? resPools.Where(rp => !rp.IsVirtualApp).ToList() : resPools;
        }

        /// <summary>
        /// Gets resource pools with properties limited by a filter and sends the pools to a publisher.
        /// Useful for saving bandwith when faced with limited bandwidth.
        /// </summary>
        /// <param name="filters">The filters.</param>
        /// <param name="publisher">The resource pool publisher.</param>
        public void GetResPools(NameValueCollection filters, ICollectionPublisher<IVsphereResPool> publisher)
        {
            List<EntityViewBase> entityViews = this.VimClient.FindEntityViews(typeof(ResourcePool), null, filters, VsphereResPool.Properties);

            if (entityViews == null)
            {
                return;
            }

            foreach (EntityViewBase entityView in entityViews)
            {
                ResourcePool resPool = (ResourcePool)entityView;
                publisher.AddItem(new VsphereResPool(resPool));
            }
        }

        /// <summary>
        /// Gets the children resource pools of a ComputeResource or a ResourcePool.
        /// </summary>
        /// <param name="ownerRef">The owner managed object reference.</param>
        /// <returns>The enumeration of resource pools.</returns>
        public IList<IVsphereResPool> GetResPools(MoRef ownerRef)
        {
            List<IVsphereResPool> resPools = new List<IVsphereResPool>();

            // The filter matches on the owner's raw reference value only, not on its type. A null
            // ownerRef makes the cast or the Value access fail.
            string filterProperty = ownerRef.Type == "ResourcePool" || ownerRef.Type == "VirtualApp" ? "Parent" : "Owner";
            NameValueCollection filters = new NameValueCollection { { filterProperty, "^" + Regex.Escape(((ManagedObjectReference)ownerRef).Value) + "$" } };

            // This search has no root entity, so it covers the whole inventory.
            List<EntityViewBase> entityViews = this.VimClient.FindEntityViews(typeof(ResourcePool), null, filters, VsphereResPool.Properties);

            if (entityViews == null)
            {
                return resPools;
            }

            foreach (EntityViewBase entityView in entityViews)
            {
                ResourcePool resPool = (ResourcePool)entityView;
                resPools.Add(new VsphereResPool(resPool));
            }

            return resPools;
        }

        /// <summary>
        /// Gets the resource pool.
        /// </summary>
        /// <param name="resPoolRef">Resource pool reference.</param>
        /// <param name="properties">The properties to be retrieved.</param>
        /// <returns>The resource pool.</returns>
        private ResourcePool GetResPool(MoRef resPoolRef, string[] properties)
        {
            var errMsg = string.Format(CultureInfo.InvariantCulture, "GetResourcePool error for {0}", resPoolRef);
            try
            {
                return (ResourcePool)this.VimClient.GetView((ManagedObjectReference)resPoolRef, properties);
            }
            catch (VimException vEx)
            {
                throw ErrorUtility.VsphereServiceException(errMsg, vEx);
            }
            catch (Exception ex)
            {
                throw ErrorUtility.VsphereServiceException(errMsg, ex);
            }
        }

        /// <summary>
        /// Gets the resource group path of the specified resource.
        /// The input resource can be stored in multiple levels of resource containers,
        /// so output path.
        /// </summary>
        /// <param name="startRef">The managed object reference for the container to start searching.</param>
        /// <param name="skipRef">The managed object reference for the container that will be skipped when creating the path.</param>
        /// <param name="pathParent">The parent managed object reference for the path.</param>
        /// <param name="resPoolViews">Resource pool views.</param>
        /// <returns>The path.</returns>
        public string GetResPoolPath(MoRef startRef, MoRef skipRef, out MoRef pathParent, IList<EntityViewBase> resPoolViews)
        {
            var currentRef = startRef;
            var names = new List<string>();
            // The walk climbs through parent pools until it reaches a non-pool, such as a compute
            // resource, or a null reference. Each pool on the way must be in resPoolViews, or
            // GetEntity throws.
            while (currentRef != null && currentRef.Type == "ResourcePool")
            {
                var entity = GetEntity((ManagedObjectReference)currentRef, resPoolViews);
                // The pool equal to skipRef is left out of the name list, but the walk still
                // passes through it to reach its parent.
                if (!currentRef.Equals(skipRef))
                {
                    names.Add(entity.Name);
                }

                // The parent is taken from the cached view, so resPoolViews must have been fetched
                // with the Parent property.
                currentRef = (MoRef)entity.Parent;
            }

            // pathParent is the first reference that is not a pool, i.e. the container above the
            // top pool.
            pathParent = new MoRef((ManagedObjectReference)currentRef);
            // Names were gathered leaf first, so they are reversed to read from top to bottom. For
            // example, pools Root > A > B starting at B with skipRef Root give "A/B".
            names.Reverse();

            return string.Join("/", names);
        }
    }
}
