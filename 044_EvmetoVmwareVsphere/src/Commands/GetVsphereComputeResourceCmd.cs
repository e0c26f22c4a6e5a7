using System.Linq;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Vmware.Vsphere.Common.vSphereObject;
using static Evmeto.Vmware.Vsphere.Common.vSphereObject.ComputeResource;

namespace Evmeto.Vmware.Vsphere.Commands
{
    /// <summary>
    /// Encapsulates the functionality to get VMware vSphere compute resources
    /// </summary>
    public class GetVsphereComputeResourceCmd : VsphereCmdBase
    {
        #region Constructors
        public GetVsphereComputeResourceCmd(GetVsphereObjectCmd cmd)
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
        /// Gets VMware vSphere compute resources
        /// </summary>
        protected override void ProcessCmd()
        {
            // Given IDs take precedence, so Filters and ExcludeCluster are ignored whenever any
            // IDs are supplied.
            if (!_cmd.ComputeResourceId.IsNullOrEmpty())
            {
                GetComputeResource(_cmd.ComputeResourceId);
                return;
            }

            GetComputeResources(_cmd.Filters, _cmd.ExcludeCluster);
        }

        /// <summary>
        /// Gets VMware vSphere compute resources based on their Ids
        /// </summary>
        /// <param name="ids">Compute resource Ids</param>
        private void GetComputeResource(IEnumerable<string> ids)
        {
            using (var service = new VsphereService(ServiceConfig))
            {
                foreach (var id in ids)
                {
                    // Builds a plain compute resource reference, unlike the cluster command, which
                    // builds a cluster reference for the same service call.
                    var mor = MoRef.ComputeResRef(id);
                    var computeRes = service.ComputeResource.GetComputeResource(mor);
                    _cmd.WriteObject(ToPsObject(computeRes));
                }
            }
        }

        /// <summary>
        /// Gets VMware vSphere compute resources based on the given filters
        /// </summary>
        /// <param name="filters">Compute resources filters</param>
        /// <param name="excludeCluster">Exclude cluster compute resources or not</param>
        private void GetComputeResources(PSObject[] filters, bool excludeCluster)
        {
            using (var service = new VsphereService(ServiceConfig))
            {
                var propertyFilters = BuildVsphereFilters(filters);
                // ExcludeCluster is passed to the service, so clusters can be left out of the
                // results.
                var computeResources = service.ComputeResource.GetComputeResources(propertyFilters, excludeCluster);

                // Note: pass enumerate = true so this enumerates before completing
                _cmd.WriteObject(computeResources.Select(ToPsObject), true);
            }
        }
        #endregion

        #region HelperMethods
        /// <summary>
        /// Puts a compute resource details into a PSObject
        /// </summary>
        /// <param name="computeRes"><see cref="IVsphereComputeResource"/></param>
        /// <returns><see cref="PSObject"/> with the compute resource's details</returns>
        private static PSObject ToPsObject(IVsphereComputeResource computeRes)
        {
            return ToPsObject(computeRes, Fields);
        }

        /// <summary>
        /// Creates the required filters from the given filters
        /// </summary>
        /// <param name="filters">PowerShell filters to create the vSphere filters from</param>
        /// <returns><see cref="NameValueCollection"/> with the vSphere filters</returns>
        private static NameValueCollection BuildVsphereFilters(PSObject[] filters)
        {
            // Fields here is ComputeResource.Fields through the static import, so the filterable
            // properties are those declared there.
            var builder = new VsphereFilterBuilder(Fields, filters);
            return builder.Build();
        }
        #endregion

        #region Fields
        private readonly GetVsphereObjectCmd _cmd;
        #endregion
    }
}
