/*
 * Wraps an IVsphereNetwork so that Orchestrator can publish its values as activity outputs. Each
 * getter reads the wrapped object when it is called, so values are never taken at construction.
 * The attributes mark which outputs can also be used as filters and with which relations. The
 * Internal attribute pairs a filter with a path and a type. Mor and Hosts are published as outputs
 * only and cannot be filtered.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData
{
  [ActivityData]
  public class NetworkAd : ActivityData, IVsphereNetwork
  {
    /// <summary>
    /// Set only by the constructor, which does no null check, so a null network fails only when a
    /// property is first read.
    /// </summary>
    private readonly IVsphereNetwork _network;

    public NetworkAd(IVsphereNetwork network)
    {
      _network = network;
    }

    [ActivityOutput("Network (MOR)")]
    public string Mor => _network.Mor;

    [ActivityOutput("Name")]
    [ActivityFilter("Name", Relations = VsphereStringRelations & ~Relation.DoesNotContain)]
    [Internal("Name", typeof(string))]
    public string Name => _network.Name;

    [ActivityOutput("Parent (MOR)")]
    [ActivityFilter("Parent (MOR)", Relations = IdRelations)]
    [Internal("Parent", typeof(Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.MoRef))]
    public string ParentMor => _network.ParentMor;

    [ActivityOutput("Hosts (MOR)")]
    public string Hosts => _network.Hosts;

    [ActivityOutput("Accessible")]
    [ActivityFilter("Accessible", Relations = BoolRelations, Options = "True,False")]
    [Internal("Summary.Accessible", typeof(bool))]
    public bool? Accessible => _network.Accessible;

    [ActivityOutput("IP Pool Name")]
    [ActivityFilter("IP Pool Name", Relations = VsphereStringRelations & ~Relation.DoesNotContain)]
    [Internal("Summary.IpPoolName", typeof(string))]
    public string IpPoolName => _network.IpPoolName;

    [ActivityOutput("IP Pool ID")]
    [ActivityFilter("IP Pool ID", Relations = IdRelations)]
    [Internal("Summary.IpPoolId", typeof(int?))]
    public int? IpPoolId => _network.IpPoolId;
  }
}
