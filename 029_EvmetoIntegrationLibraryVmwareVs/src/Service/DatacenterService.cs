/*
 * Looks up vSphere datacenters and powers on a virtual machine through one. Reads use
 * VimClient.GetView or FindEntityViews, fetch only the properties asked for, and wrap each result
 * as a VsphereDatacenter that is either returned in a list or pushed to a publisher. Starting a VM
 * first resolves a datacenter: the given one, or the first one the server reports when the
 * reference is null. It then calls PowerOnMultiVM for that single VM and reads the task state from
 * the result. Client failures are rethrown as VsphereServiceException with the reference in the
 * message.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using VMware.Vim;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
    public class DatacenterService : ServiceUtility, IDatacenterService
    {
        /// <summary>
        /// Entity type used when searching for datacenters without a reference; its Name also
        /// labels the not-found error.
        /// </summary>
        private static readonly System.Type MoType = typeof(Datacenter);

        public DatacenterService(VimClient vimClient, IVsphereService vsphereSvc)
            : base(vimClient, vsphereSvc)
        {
        }

        /// <summary>
        /// Both catch blocks wrap the failure with the same message, so callers see one exception
        /// type whatever the client threw.
        /// </summary>
        public Datacenter GetDatacenter(MoRef datacenterRef, string[] properties)
        {
            string errorMsg = string.Format(CultureInfo.InvariantCulture, "GetDatacenter error for {0}", datacenterRef);
            try
            {
                return (Datacenter)VimClient.GetView(datacenterRef, properties);
            }
            catch (VimException e)
            {
                throw ErrorUtility.VsphereServiceException(errorMsg, e);
            }
            catch (System.Exception e)
            {
                throw ErrorUtility.VsphereServiceException(errorMsg, e);
            }
        }

        /// <summary>
        /// Picks the first datacenter the server returns, so with several datacenters the choice
        /// follows the server's result order. A null or empty result raises ObjectNotFound rather
        /// than returning null.
        /// </summary>
        private Datacenter GetDefaultDatacenter(string[] properties)
        {
            var dcs = VimClient.FindEntityViews(MoType, null, null, properties);
            if ((dcs == null) || (dcs.Count == 0))
            {
                throw ExceptionFactory.ObjectNotFound(MoType.Name);
            }
            return (Datacenter)dcs.First();
        }

#region StartVm

        public string StartVm(MoRef vmRef, MoRef datacenterRef, StartVmOptions options)
        {
            // Only Name is fetched, because the datacenter is needed just to invoke PowerOnMultiVM
            // on it.
            var properties = Properties("Name");

            // The lookup sits outside the try below, so its exceptions reach the caller without
            // the StartVm message.
            Datacenter datacenter = datacenterRef.IsNull() ?
                GetDefaultDatacenter(properties) : GetDatacenter(datacenterRef, properties);

            try
            {
                var result = StartVm(vmRef, datacenter, options);
                TaskInfoState taskState = CheckStartVmResult(result);
                // Returns the name of the task state that CheckTaskError reported for the power-on
                // task.
                return taskState.ToString();
            }
            catch (VsphereServiceException e)
            {
                string errorMsg = string.Format(CultureInfo.InvariantCulture, "StartVm error for {0}", vmRef);
                throw ErrorUtility.VsphereServiceException(errorMsg, e);
            }
        }

        /// <summary>
        /// Only the first entry of each array is read, since a single VM is passed in. An attempted
        /// entry wins over a not-attempted one: its task is checked and a reported error becomes
        /// the exception message. A not-attempted entry turns its fault into the message. A null
        /// result, or two empty arrays, ends in the generic error.
        /// </summary>
        private TaskInfoState CheckStartVmResult(ClusterPowerOnVmResult result)
        {
            if (result == null)
            {
                throw new VsphereServiceException("CheckStartVmResult error.");
            }
            if ((result.Attempted != null) && (result.Attempted.Length > 0) && (result.Attempted[0] != null))
            {
                var attempted = result.Attempted[0];
                TaskInfoState state;
                string errorMsg;
                if (CheckTaskError(attempted.Task, out state, out errorMsg))
                {
                    throw new VsphereServiceException(errorMsg);
                }
                return state;
            }
            if ((result.NotAttempted != null) && (result.NotAttempted.Length > 0) && (result.NotAttempted[0] != null))
            {
                var fault = result.NotAttempted[0].Fault;
                throw new VsphereServiceException(ErrorUtility.MethodFaultMsg("Start VM not attempted", fault));
            }
            throw new VsphereServiceException("CheckStartVmResult error.");
        }

        /// <summary>
        /// Wraps the one VM reference in an array because PowerOnMultiVM takes a batch; any
        /// exception is rewrapped with the VM reference in its message.
        /// </summary>
        private static ClusterPowerOnVmResult StartVm(MoRef vmRef, Datacenter datacenter, StartVmOptions options)
        {
            string errorMsg = string.Format(CultureInfo.InvariantCulture, "StartVm error for {0}", vmRef);

            try
            {
                var result = datacenter.PowerOnMultiVM(
                    new ManagedObjectReference[] {vmRef},
                    options);
                return result;
            }
            catch (VimException e)
            {
                throw ErrorUtility.VsphereServiceException(errorMsg, e);
            }
            catch (System.Exception e)
            {
                throw ErrorUtility.VsphereServiceException(errorMsg, e);
            }
        }

#endregion

        public IVsphereDatacenter GetDatacenter(MoRef datacenterRef)
        {
            var dc = GetDatacenter(datacenterRef, VsphereDatacenter.Properties);
            return new VsphereDatacenter(dc);
        }

        /// <summary>
        /// Returns an empty list, not null, when the search yields nothing; a null filters value is
        /// passed straight to FindEntityViews.
        /// </summary>
        public IList<IVsphereDatacenter> GetDatacenters(NameValueCollection filters = null)
        {
            var list = new List<IVsphereDatacenter>();

            var dcViews = VimClient.FindEntityViews(
                typeof(Datacenter),
                null,
                filters,
                VsphereDatacenter.Properties);
            if (dcViews == null)
            {
                return list;
            }

            foreach (var view in dcViews)
            {
                var dc = (Datacenter)view;
                list.Add(new VsphereDatacenter(dc));
            }
            return list;
        }

        /// <summary>
        /// Same query and properties as the list overload, but each datacenter goes to the
        /// publisher as it is wrapped; a null result publishes nothing.
        /// </summary>
        public void GetDatacenters(NameValueCollection filters, ICollectionPublisher<IVsphereDatacenter> publisher)
        {
            var dcViews = VimClient.FindEntityViews(
                typeof(Datacenter),
                null,
                filters,
                VsphereDatacenter.Properties);
            if (dcViews == null)
            {
                return;
            }

            foreach (var view in dcViews)
            {
                var dc = (Datacenter)view;
                publisher.AddItem(new VsphereDatacenter(dc));
            }
        }
    }
}
