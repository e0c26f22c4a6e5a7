using System.Linq;
using System.Management.Automation;
using System.Collections.Specialized;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Vmware.Vsphere.Common.vSphereObject;
using static Evmeto.Vmware.Vsphere.Common.vSphereObject.Cluster;

namespace Evmeto.Vmware.Vsphere.Commands
{
    /// <summary>
    /// Encapsulates the functionality to get a VMware vSphere cluster
    /// </summary>
    public class GetVsphereClusterCmd : VsphereCmdBase
    {
        #region Constructors
        /// <summary>
        /// Borrows the connection from the parent command so the service is built from the same
        /// session, and writes output through that command.
        /// </summary>
        public GetVsphereClusterCmd(GetVsphereObjectCmd cmd)
        {
            _cmd = cmd;

            Connection = cmd.Connection;
        }
        #endregion

        #region Public Methods
        public void Process()
        {
            ProcessCmd();
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Gets VMware vSphere clusters
        /// </summary>
        protected override void ProcessCmd()
        {
            // Given IDs take precedence: when any are set, Filters are ignored entirely.
            if (!_cmd.ClusterId.IsNullOrEmpty())
            {
                GetCluster(_cmd.ClusterId);
                return;
            }

            GetClusters(_cmd.Filters);
        }

        /// <summary>
        /// Gets VMware vSphere clusters based on their Ids
        /// </summary>
        /// <param name="ids">Cluster Ids</param>
        private void GetCluster(IEnumerable<string> ids)
        {
            using (var service = new VsphereService(ServiceConfig))
            {
                foreach (var id in ids)
                {
                    // Each ID is wrapped as a cluster compute resource reference; an ID of another
                    // object type is passed through unchanged and the service decides what
                    // happens.
                    var mor = MoRef.ClusterComputeResRef(id);
                    var cluster = service.ComputeResource.GetComputeResource(mor);
                    // One PSObject is written per ID, in the order the IDs were given.
                    _cmd.WriteObject(ToPsObject(cluster));
                }
            }
        }

        /// <summary>
        /// Gets VMware vSphere clusters based on the given filters
        /// </summary>
        /// <param name="filters">Cluster filters</param>
        private void GetClusters(PSObject[] filters)
        {
            using (var service = new VsphereService(ServiceConfig))
            {
                var propertyFilters = BuildVsphereFilters(filters);
                var clusterComputeResources = service.ComputeResource.GetClusterComputeResources(propertyFilters);

                // Note: pass enumerate = true so this enumerates before completing
                _cmd.WriteObject(clusterComputeResources.Select(ToPsObject), true);
            }
        }
        #endregion

        #region HelperMethods
        /// <summary>
        /// Puts a cluster details into a PSObject
        /// </summary>
        /// <param name="cluster"><see cref="IVsphereComputeResource"/></param>
        /// <returns><see cref="PSObject"/> with the cluster's details</returns>
        private static PSObject ToPsObject(IVsphereComputeResource cluster)
        {
            return ToPsObject(cluster, Fields);
        }

        /// <summary>
        /// Creates the required filters from the given filters
        /// </summary>
        /// <param name="filters">PowerShell filters to create the vSphere filters from</param>
        /// <returns><see cref="NameValueCollection"/> with the vSphere filters</returns>
        private static NameValueCollection BuildVsphereFilters(PSObject[] filters)
        {
            // Fields here is Cluster.Fields through the static import, so only properties declared
            // with WithFilter can become server-side filters.
            var builder = new VsphereFilterBuilder(Fields, filters);
            return builder.Build();
        }
        #endregion

        #region Fields
        private readonly GetVsphereObjectCmd _cmd;
        #endregion
    }
}
