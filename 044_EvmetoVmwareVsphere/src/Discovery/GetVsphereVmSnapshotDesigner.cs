/*
 * Builds the form for listing VM snapshots, where a "Search By" discovery chooses between
 * searching by VM ID or by snapshot ID. The selection defaults to "VM ID" and decides which ID
 * parameter is declared next to the connection. Outputs are described by the VmSnapshot field list
 * in both cases.
 */
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Common;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;
using Evmeto.Vmware.Vsphere.Exceptions;
using Evmeto.Vmware.Vsphere.Extensions;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class GetVsphereVmSnapshotDesigner : VsphereActivityDesigner
    {
        private static readonly IList<string> SearchByOptions = Strings.SearchSnapshotByOptions.List;   

        public GetVsphereVmSnapshotDesigner(IDesignContext context, IVsphereProvider provider)
            : base(context, provider)
        {
        }
     
        public override void DesignActivity()
        {
            // The search choice must be made before the inputs, since DesignInputs declares a
            // different mandatory ID for each option.
            string searchBy = DesignSearchBy(SearchByOptions, "VM ID");

            DesignInputs(searchBy);
            DesignOutputs(vSphereObject.VmSnapshot.Fields, false);
        }

        private void DesignInputs(string searchBy)
        {
            switch (searchBy)
            {
                case "VM ID":
                    Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory();
                    Context.AddParameter("VmId").WithDisplayName("VM ID").WithDataType(typeof(string)).IsMandatory();                        
                    break;
                case "Snapshot ID":
                    Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory();
                    Context.AddParameter("SnapshotId").WithDisplayName("Snapshot ID").WithDataType(typeof(string)).IsMandatory();                                            
                    break;
                default:
                    // A selection outside the two cases throws, for example "Invalid Search By
                    // option: Name.".
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        private string DesignSearchBy(IEnumerable<string> options, string defaultValue)
        {
            // Falls back to the default passed in when nothing has been chosen yet, so a new
            // activity starts on VM ID.
            string value = Context.GetSelectionOrDefault("Search By", defaultValue);

            Context.AddDiscovery("Search By")
                .WithOptions(options)
                .WithValue(value);

            return value;
        }

    }
}
