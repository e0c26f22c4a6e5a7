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

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
  /// <summary>
  /// Implements host-related operations.
  /// </summary>
  public class HostService : ServiceUtility, IHostService
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="HostService"/> class.
    /// </summary>
    /// <param name="vimClient">The VI client.</param>
    /// <param name="vsphereSvc">The vSphere service.</param>
    public HostService(VimClient vimClient, IVsphereService vsphereSvc) : base(vimClient, vsphereSvc)
    {
    }

    /// <summary>
    /// Gets the compute resource reference given host reference.
    /// </summary>
    /// <param name="hostRef">The host reference.</param>
    /// <returns>The compute resource reference.</returns>
    /// <exception cref="VsphereServiceException">Thrown for API failure.</exception>
    public MoRef GetComputeResource(MoRef hostRef)
    {
      VimClient client = VimClient;

      // Example: a host whose Parent is a ClusterComputeResource returns that cluster after the
      // first check.
      ManagedObjectReference parent = ((ManagedEntity)GetHost(hostRef, Properties("Parent"))).Parent;
      while (parent != null)
      {
        if (parent.Type == "ComputeResource" || parent.Type == "ClusterComputeResource")
        {
          return (MoRef)parent;
        }

        // Non-compute parents are read as Folder views with only "Parent" loaded, and the climb
        // goes up one level each time. A null parent ends the loop.
        parent = ((Folder)client.GetView(parent, Properties("Parent"))).Parent;
      }

      // This is reached only when the root is hit without any ComputeResource or
      // ClusterComputeResource on the way.
      throw new VsphereServiceException(string.Format(CultureInfo.InvariantCulture,
        "No compute resource found for {0}", hostRef));
    }

    /// <summary>
    /// Gets host info.
    /// </summary>
    /// <param name="hostRef">The host reference.</param>
    /// <returns>Host info.</returns>
    /// <exception cref="VsphereServiceException">Thrown for API failure.</exception>
    public IVsphereHost GetHost(MoRef hostRef)
    {
      return new VsphereHost(GetHost(hostRef, VsphereHost.Properties));
    }

    /// <summary>
    /// Gets all hosts in given compute resource.
    /// </summary>
    /// <param name="computeResRef">The compute resource reference.</param>
    /// <returns>Hosts.</returns>
    /// <exception cref="VsphereServiceException">Thrown for API failure.</exception>
    public IList<IVsphereHost> GetHosts(MoRef computeResRef)
    {
      List<IVsphereHost> hosts = new List<IVsphereHost>();
      NameValueCollection filters = new NameValueCollection();
      // The filter matches on the reference's Value alone, without its type, against each host's
      // Parent.
      filters.Add("Parent", "^" + Regex.Escape(((ManagedObjectReference)computeResRef).Value) + "$");

      IList<EntityViewBase> hostList = VimClient.FindEntityViews(
        typeof(HostSystem), null, filters, VsphereHost.Properties);
      if (hostList == null)
      {
        return hosts;
      }

      foreach (EntityViewBase hostEvb in hostList)
      {
        HostSystem host = (HostSystem)hostEvb;
        hosts.Add(new VsphereHost(host));
      }

      return hosts;
    }

    /// <summary>
    /// Gets all hosts in given compute resources.
    /// </summary>
    /// <param name="computeResList">The compute resource list.</param>
    /// <returns>Hosts.</returns>
    /// <exception cref="VsphereServiceException">Thrown for API failure.</exception>
    public IList<IVsphereHost> GetHosts(IList<MoRef> computeResList)
    {
      List<IVsphereHost> hosts = new List<IVsphereHost>();

      // Every host is fetched, and the list below keeps those whose parent matches one of the
      // given compute resources.
      IList<EntityViewBase> hostList = VimClient.FindEntityViews(
         typeof(HostSystem), null, null, VsphereHost.Properties);
      if (hostList == null)
      {
        return hosts;
      }

      foreach (EntityViewBase hostEvb in hostList)
      {
        HostSystem host = (HostSystem)hostEvb;
        // References are compared by their string form, so a match needs the same text from both
        // MoRef.ToString and ManagedObjectReference.ToString. Each host is checked against the
        // whole list, so the cost grows as hosts times resources.
        if (computeResList.Any(cr => cr.ToString() == host.Parent.ToString()))
        {
          hosts.Add(new VsphereHost(host));
        }
      }

      return hosts;
    }

    /// <summary>
    /// Gets hosts that match a property filter.
    /// </summary>
    /// <param name="filters">Property filters.</param>
    /// <returns>Hosts.</returns>
    /// <exception cref="VsphereServiceException">Thrown for API failure.</exception>
    public IList<IVsphereHost> GetHosts(NameValueCollection filters)
    {
      List<IVsphereHost> hosts = new List<IVsphereHost>();

      IList<EntityViewBase> hostList = VimClient.FindEntityViews(
        typeof(HostSystem), null, filters, VsphereHost.Properties);
      if (hostList == null)
      {
        return hosts;
      }

      foreach (EntityViewBase hostEvb in hostList)
      {
        HostSystem host = (HostSystem)hostEvb;
        hosts.Add(new VsphereHost(host));
      }

      return hosts;
    }

    /// <summary>
    /// Gets hosts that match a property filter and publishes each host as it is found.
    /// </summary>
    /// <param name="filters">Property filters.</param>
    /// <param name="publisher">Multi-item publisher.</param>
    /// <exception cref="VsphereServiceException">Thrown for API failure.</exception>
    public void GetHosts(NameValueCollection filters, ICollectionPublisher<IVsphereHost> publisher)
    {
      IList<EntityViewBase> hostList = VimClient.FindEntityViews(
        typeof(HostSystem), null, filters, VsphereHost.Properties);
      if (hostList == null)
      {
        return;
      }

      foreach (EntityViewBase hostEvb in hostList)
      {
        HostSystem host = (HostSystem)hostEvb;
        publisher.AddItem(new VsphereHost(host));
      }
    }

    /// <summary>
    /// Gets custom field values for a host.
    /// </summary>
    /// <param name="hostRef">The host reference.</param>
    /// <returns>The custom field values.</returns>
    public IList<IVsphereCustomFieldValue> GetCustomFieldValues(MoRef hostRef)
    {
      List<IVsphereCustomFieldValue> vals = new List<IVsphereCustomFieldValue>();
      // Only "Name" and "Summary.CustomValue" are loaded, which is enough to build the field
      // values.
      HostSystem host = GetHost(hostRef, Properties("Name", "Summary.CustomValue"));
      // A missing host, summary or custom value array yields an empty list rather than an
      // exception.
      if (host?.Summary?.CustomValue == null)
      {
        return vals;
      }

      vals.AddRange(host.Summary.CustomValue.Select(v => new VsphereCustomFieldValue(v)));
      return vals;
    }

    /// <summary>
    /// Gets host given reference.
    /// </summary>
    /// <param name="hostRef">The host reference.</param>
    /// <param name="properties">The host properites to retrieve.</param>
    /// <returns>Host info.</returns>
    /// <exception cref="VsphereServiceException">Thrown for API failure.</exception>
    private HostSystem GetHost(MoRef hostRef, string[] properties)
    {
      string errormsg = string.Format(
        CultureInfo.InvariantCulture, "GetHost error for {0}", hostRef);
      try
      {
        // Any failure, including a wrong cast when the reference is not a HostSystem, comes back
        // as VsphereServiceException.
        return (HostSystem)VimClient.GetView((ManagedObjectReference)hostRef, properties);
      }
      catch (VimException ex)
      {
        throw ErrorUtility.VsphereServiceException(errormsg, ex);
      }
      catch (Exception ex)
      {
        throw ErrorUtility.VsphereServiceException(errormsg, ex);
      }
    }
  }
}
