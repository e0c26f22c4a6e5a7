/*
 * Resolves vSphere datastores for a GetVsphereObjectCmd and writes them to that command's output
 * as PSObjects shaped by vSphereObject.Datastore.Fields. The parent's parameters pick one of three
 * paths: DatastoreId for direct lookups, else DatastoreComputeResourceId for datastores reachable
 * from compute resources, else a filtered query over Filters. The compute-resource path gathers
 * results from every given resource and drops repeats before it writes anything. The other two
 * paths write as they go.
 */
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Vmware.Vsphere.Common;

namespace Evmeto.Vmware.Vsphere.Commands
{
    internal class GetVsphereDatastoreCmd : VsphereCmdBase
    {
        private readonly GetVsphereObjectCmd _cmd;

        public GetVsphereDatastoreCmd(GetVsphereObjectCmd cmd)
        {
            _cmd = cmd;
            // Copies the parent's Connection onto this helper before any service is opened.
            Connection = cmd.Connection;
        }

        public void Process()
        {
            ProcessCmd();
        }

        protected override void ProcessCmd()
        {
            // DatastoreId takes precedence. Filters are ignored entirely only on this branch,
            // because the compute-resource branch applies them too.
            if (!_cmd.DatastoreId.IsNullOrEmpty())
            {
                GetDatastores(_cmd.DatastoreId);
            }
            else if (!_cmd.DatastoreComputeResourceId.IsNullOrEmpty())
            {
                GetDatastores(_cmd.DatastoreComputeResourceId, _cmd.Filters);
            }
            else
            {
                GetDatastores(_cmd.Filters);
            }
        }

        private void GetDatastores(string[] datastoreIds)
        {
            using (VsphereService svc = new VsphereService(ServiceConfig))
            {
                foreach (string s in datastoreIds)
                {
                    MoRef datastoreRef = MoRef.DatastoreRef(s);
                    IVsphereDatastore obj = svc.Datastore.GetDatastore(datastoreRef);
                    _cmd.WriteObject(ToPsObject(obj));
                }
            }
        }

        private void GetDatastores(string[] computeResIds, PSObject[] filters)
        {
            // The filter collection is built once and reused for every compute resource queried
            // below.
            NameValueCollection vsphereFilters = BuildVsphereFilters(filters);

            // check for duplicates
            List<IVsphereDatastore> dsList = new List<IVsphereDatastore>();
            using (VsphereService svc = new VsphereService(ServiceConfig))
            {
                foreach (string computeResId in computeResIds)
                {
                    MoRef computeResMoRef = MoRef.ComputeResRef(computeResId);

                    var datastoresFromComputeRes = svc.Datastore.GetDatastores(computeResMoRef, vsphereFilters);
                    foreach (IVsphereDatastore computeResDatastore in datastoresFromComputeRes)
                    {
                        // The linear search keeps the first occurrence. If compute resources A and
                        // B both return datastore X, X is stored from A and skipped for B, so
                        // output order follows first sighting.
                        if (!dsList.Any(ds => ds.Mor == computeResDatastore.Mor))
                        {
                            dsList.Add(computeResDatastore);
                        }
                    }
                }
            }

            // Nothing is written until every compute resource has been queried, so a failure
            // part-way leaves nothing from this path in the output.
            _cmd.WriteObject(dsList.Select(ToPsObject), true);
        }

        private void GetDatastores(PSObject[] filters)
        {
            using (VsphereService svc = new VsphereService(ServiceConfig))
            {
                NameValueCollection vsphereFilters = BuildVsphereFilters(filters);
                var datastores = svc.Datastore.GetDatastores(vsphereFilters);
                _cmd.WriteObject(datastores.Select(ToPsObject), true);
            }
        }

        private static PSObject ToPsObject(IVsphereDatastore datastore)
        {
            return ToPsObject(datastore, vSphereObject.Datastore.Fields);
        }

        private static NameValueCollection BuildVsphereFilters(PSObject[] filters)
        {
            return new VsphereFilterBuilder(vSphereObject.Datastore.Fields, filters).Build();
        }
    }
}
