/*
 * Serves one cmdlet that returns vSphere inventory objects of a kind chosen by the ObjectType
 * string. ProcessCmd matches that string against a fixed set of literals and hands the work to a
 * helper command, passing this cmdlet instance along. The helper reads the id, filter and switch
 * parameters from this instance and writes its results through it, so the parameters declared here
 * are the helpers' shared input. The parameter sets mainly control which id parameters PowerShell
 * will accept together. They do not pick the branch, because the branch comes from ObjectType
 * alone.
 */
using System.Management.Automation;
using Evmeto.Vmware.Vsphere.Common;
using Evmeto.Vmware.Vsphere.Exceptions;

namespace Evmeto.Vmware.Vsphere.Commands
{
    [Cmdlet(VerbsCommon.Get, "VsphereObject",
        DefaultParameterSetName = "VM")]
    [OutputType(typeof(PSObject))]
    public class GetVsphereObjectCmd : VsphereCmdBase
    {
        #region Parameters

        /// <summary>
        /// ObjectType is mandatory in every parameter set, so it must be given whichever set
        /// PowerShell binds.
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "Cluster")]
        [Parameter(Mandatory = true, ParameterSetName = "ComputeResource")]
        [Parameter(Mandatory = true, ParameterSetName = "Datacenter")]
        [Parameter(Mandatory = true, ParameterSetName = "Datastore")]
        [Parameter(Mandatory = true, ParameterSetName = "Folder")]
        [Parameter(Mandatory = true, ParameterSetName = "Host")]
        [Parameter(Mandatory = true, ParameterSetName = "Network")]
        [Parameter(Mandatory = true, ParameterSetName = "ResourcePool")]
        [Parameter(Mandatory = true, ParameterSetName = "VM")]
        [ValidateNotNullOrEmpty]
        public string ObjectType { get; set; }

        /// <summary>
        /// Filters is offered in every set and may be an empty array. The VM helper uses it only
        /// when VmId is null or empty.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Cluster")]
        [Parameter(Mandatory = false, ParameterSetName = "ComputeResource")]
        [Parameter(Mandatory = false, ParameterSetName = "Datacenter")]
        [Parameter(Mandatory = false, ParameterSetName = "Datastore")]
        [Parameter(Mandatory = false, ParameterSetName = "Folder")]
        [Parameter(Mandatory = false, ParameterSetName = "Host")]
        [Parameter(Mandatory = false, ParameterSetName = "Network")]
        [Parameter(Mandatory = false, ParameterSetName = "ResourcePool")]
        [Parameter(Mandatory = false, ParameterSetName = "VM")]
        [AllowEmptyCollection]
        public PSObject[] Filters { get; set; }

        /// <summary>
        /// Each id parameter belongs to exactly one set, so supplying one fixes the set. With no id
        /// parameter given, every set fits and PowerShell falls back to the default "VM" set.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Cluster")]
        [ValidateNotNullOrEmpty]
        public string[] ClusterId { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "ComputeResource")]
        [ValidateNotNullOrEmpty]
        public string[] ComputeResourceId { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "ComputeResource")]
        public SwitchParameter ExcludeCluster { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "Datacenter")]
        [ValidateNotNullOrEmpty]
        public string[] DatacenterId { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "Datastore")]
        [ValidateNotNullOrEmpty]
        public string[] DatastoreId { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "Datastore")]
        [ValidateNotNullOrEmpty]
        public string[] DatastoreComputeResourceId { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "Folder")]
        [ValidateNotNullOrEmpty]
        public string[] FolderId { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "Host")]
        [ValidateNotNullOrEmpty]
        public string[] HostId { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "Network")]
        [ValidateNotNullOrEmpty]
        public string[] NetworkId { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "ResourcePool")]
        [ValidateNotNullOrEmpty]
        public string[] ResourcePoolId { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "ResourcePool")]
        public SwitchParameter ExcludeVirtualApp { get; set; }


        [Parameter(Mandatory = false, ParameterSetName = "VM")]
        [ValidateNotNullOrEmpty]
        public string[] VmId { get; set; }
        #endregion

        #region Overrides

        protected override void ProcessCmd()
        {
            // Dispatch uses the ObjectType value, not ParameterSetName, and the string match is
            // exact and case-sensitive. For example, ObjectType "VM" with ClusterId bound puts
            // PowerShell in the Cluster set, but GetVm still runs; VmId is then null, so a filter
            // query runs instead.
            switch (ObjectType)
            {
                case "Cluster":
                    GetCluster();
                    break;
                // The accepted value has a space ("Compute Resource"), unlike the set name
                // "ComputeResource"; passing "ComputeResource" reaches the default branch and
                // throws. "Resource Pool" below works the same way.
                case "Compute Resource":
                    GetComputeResource();
                    break;
                case "Datacenter":
                    GetDatacenter();
                    break;
                case "Datastore":
                    GetDatastore();
                    break;
                case "Folder":
                    GetFolder();
                    break;
                case "Host":
                    GetHost();
                    break;
                case "Network":
                    GetNetwork();
                    break;
                case "Resource Pool":
                    GetResourcePool();
                    break;
                case "VM":
                    GetVm();
                    break;
                default:
                    // Any other value, including a different casing such as "vm", throws the
                    // InvalidOption exception built from the parameter name and the given value.
                    throw ExceptionFactory.InvalidOption(nameof(ObjectType), ObjectType);
            }
        }

        /// <summary>
        /// Each Get* helper wraps this instance in a helper command and runs it at once. As
        /// GetVsphereVmCmd shows, the helper reads this cmdlet's parameters and writes output
        /// through its WriteObject.
        /// </summary>
        private void GetCluster()
        {
            var cmd = new GetVsphereClusterCmd(this);
            cmd.Process();
        }

        private void GetComputeResource()
        {
            var cmd = new GetVsphereComputeResourceCmd(this);
            cmd.Process();
        }

        private void GetFolder()
        {
            var cmd = new GetVsphereFolderCmd(this);
            cmd.Process();
        }

        private void GetHost()
        {
            var cmd = new GetVsphereHostCmd(this);
            cmd.Process();
        }

        private void GetNetwork()
        {
            var cmd = new GetVsphereNetworkCmd(this);
            cmd.Process();
        }

        private void GetDatacenter()
        {
            var cmd = new GetVsphereDatacenterCmd(this);
            cmd.Process();
        }

        private void GetDatastore()
        {
            var cmd = new GetVsphereDatastoreCmd(this);
            cmd.Process();
        }

        protected void GetResourcePool()
        {
            var cmd = new GetVsphereResourcePoolCmd(this);
            cmd.Process();
        }

        private void GetVm()
        {
            var cmd = new GetVsphereVmCmd(this);
            cmd.Process();
        }
        #endregion
    }
}
